/*
 * Declares a media player contract that callers fill with tracks, given as paths or SMovieItem
 * objects, then drive with play, pause, skip, volume and position calls. Implementations report
 * back through events when a track or the playlist completes, when time advances and when the
 * window closes.
 */
using System;
using System.Collections;

namespace was.mediarouter
{

	/// <summary>
	/// A generic interface to be implemented by the MC API
	/// </summary>
	public interface IMediaRouter
	{
		/*
		 * Events that are propagated back
		 */
		event EventHandler OnPlayListCompleteEvent;
		event TrackPlayCompleteEventHandler OnTrackCompleteEvent;
		event TimeProgressedEventHandler OnTimeProgressEvent;
		event EventHandler OnWindowClosed;
		
		/*
		 * The interface methods
		 */
		bool IsPlaying();
		bool IsPaused();
		
		void setVolume(int volume);
		int  getVolume();
		string getCurrentlyPlayingArtist();
		string getCurrentlyPlayingName();
		string getCurrentlyPlayingPath();
		int getTrackTime();
		void setTrackTime(int tt);
		int getTotalTrackTime();
		
		void AddTrackToPlayList(string trackPath);
		void AddTrackToPlayList(SMovieItem movieItem);
		/// <summary>
		/// The queue is passed by ref, so an implementation may replace the caller's queue
		/// reference.
		/// </summary>
		void setPlayList(ref Queue playQueue);
		void ClearPlayList();
		void Play();
		void Stop();
		bool Pause();
		void SkipNext();
		void hideWrapper();
		void showWrapper();
		
		void Close();
	}
	
	public delegate void TrackPlayCompleteEventHandler(object sender,bool status);
	/// <summary>
	/// Sends the current and total track time together with the item being played.
	/// </summary>
	public delegate void TimeProgressedEventHandler(object sender,int newTime,int totalTime,SMovieItem mi);
}
