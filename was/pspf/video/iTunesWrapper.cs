/*
 * Wraps the iTunes COM application object to list artists, albums and playlists from the library,
 * and turns their tracks into s_mhltData records or count-and-size summaries. The constructor
 * creates the application object and subscribes to its events. Two handlers keep _COMEnabled in
 * step with iTunes allowing or refusing COM calls, and a database change is passed on as
 * OniTunesUpdated. Each public query method runs a loop of at most two passes that sleeps 500 ms
 * while _COMEnabled is false, and returns after the first pass that finds calls enabled. If calls
 * stay disabled for both passes, the method returns its empty starting result.
 */
using System;
using iTunesLib;
using System.Collections;
using System.Diagnostics;
using System.Threading;

namespace was.pspf.video
{
	/// <summary>
	/// Summary description for iTunesWrapper.
	/// </summary>
	public struct s_mhltData
	{	public string track_name;
		public string artist;
		public string album;
		public string genere;
		public string kind;
		public bool trackProtection;
		public string path;
		public string comment;
		public string composer;
		public string grouping;
		public uint duration;
		public uint file_size;
		public uint track_number;
		public uint total_track_number;
		public uint year;
		public uint bit_rate;
		public ushort sample_rate;
		public uint songID;
		public DateTime dateAdded;
		public ulong databaseID;
		public uint rating;
		public string podcastShownote;
		public string podcastShowURL;
		public int songIndex;
		public uint playCount;
		public bool IsPodcast;
		public bool IsVideo;
		public ECopyStatus CopyStatus;
		public bool PlayFail;
		public DateTime dateLastPlayed;
		/// <summary>
		/// Joins name, album and artist with bars, e.g. "Song|Album|Artist".
		/// </summary>
		public override string ToString()
		{	return (track_name+"|"+album+"|"+artist);
		}
		
	}
	
	public class iTunesWrapper
	{	private iTunesLib.iTunesAppClass _itunesApp;
		private bool _COMEnabled;
		private bool _itunesInstalled;
		private Queue _transferQueue;
		public bool CancelTransfer=false;
		public bool CancelTransferFail=false;
		public int TrackCountOffset=0;

		public event EventHandler OniTunesUpdated;
		
		/// <summary>
		/// Starts the application object and listens to it; when it cannot be started, iTunes counts
		/// as not installed.
		/// </summary>
		public iTunesWrapper()
		{	try
			{	_itunesApp=new iTunesAppClass();
				_itunesInstalled=true;
				// COM calls are taken as enabled until iTunes reports otherwise.
				_COMEnabled=true;
				_itunesApp.OnCOMCallsDisabledEvent+=new _IiTunesEvents_OnCOMCallsDisabledEventEventHandler(_itunesApp_OnCOMCallsDisabledEvent);
				_itunesApp.OnCOMCallsEnabledEvent+=new _IiTunesEvents_OnCOMCallsEnabledEventEventHandler(_itunesApp_OnCOMCallsEnabledEvent);
				_itunesApp.OnDatabaseChangedEvent+=new _IiTunesEvents_OnDatabaseChangedEventEventHandler(_itunesApp_OnDatabaseChangedEvent);
			}
			catch(Exception e)
			{	Console.WriteLine("iTunes not available: "+e.Message);
				// _COMEnabled stays false here too, so any query that skips the installed check
				// only sleeps through its two passes and returns empty.
				_itunesInstalled=false;
			}
		}

		public bool IsiTunesInstalled{get{return _itunesInstalled;}}
		public void SetFilesToTransfer(Queue fileDBQ)
		{	_transferQueue=fileDBQ;
		}
		#region Query
		public ArrayList getAllArtists()
		{	ArrayList artists=new ArrayList();
			if(!_itunesInstalled)
			{	return artists;
			}
			// Two passes at most. With COM disabled throughout, i runs 2 then 1, sleeping 500 ms
			// each time, so about a second passes before the empty list comes back.
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}

				iTunesLib.IITTrackCollection tracks = _itunesApp.LibraryPlaylist.Tracks;
			
				// ArrayList.IndexOf compares strings exactly, so names that differ only in case
				// are both kept. The duplicate scan is linear for every track.
				foreach (iTunesLib.IITTrack itunesTrack in tracks)
				{	if(itunesTrack.Artist!=null&&artists.IndexOf(itunesTrack.Artist)<0)
					{
						artists.Add(itunesTrack.Artist);
					}
				}
				// The comparer puts "The " before names lacking it and ignores case, so "Beatles"
				// and "The Beatles" compare equal and names sort by the words after "The".
				artists.Sort(new CThestringComparer());
				return artists;
				
			}
			return artists;
			
		}
		/// <summary>
		/// Adds to the caller's list and summary rather than starting fresh, so calling it for
		/// several artists totals their tracks and sizes. Albums already in the list are not added
		/// again.
		/// </summary>
		public void getAlbumsByArtist(string artist,ref ArrayList albums,ref SSelectionSummary ss)
		{	
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}

				iTunesLib.IITTrackCollection tracks = _itunesApp.LibraryPlaylist.Search(artist,iTunesLib.ITPlaylistSearchField.ITPlaylistSearchFieldArtists);
				// A null search result returns before sorting, leaving the caller's values as they
				// were.
				if(tracks==null)return;
				foreach(iTunesLib.IITTrack itunesTrack in tracks)
				{	if(albums.IndexOf(itunesTrack.Album)<0)
					{	albums.Add(itunesTrack.Album);
					}
					// Every matching track counts, even when its album was already listed.
					ss.NumberOfTracks=ss.NumberOfTracks+1;
					ss.SizeOfSelection=ss.SizeOfSelection+(ulong)itunesTrack.Size;
				}
				albums.Sort(new CThestringComparer());
				return;
				
			}
			
		}
		/// <summary>
		/// Counts the tracks an album search finds and sums their Size values. An empty summary
		/// comes back when the search finds nothing or COM stays disabled.
		/// </summary>
		public SSelectionSummary getAlbumSelectionSummary(string album)
		{	SSelectionSummary ls_SelSummary=new SSelectionSummary();
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}

				iTunesLib.IITTrackCollection tracks = _itunesApp.LibraryPlaylist.Search(album,iTunesLib.ITPlaylistSearchField.ITPlaylistSearchFieldAlbums);
				if(tracks==null)return ls_SelSummary;
				foreach(iTunesLib.IITTrack itunesTrack in tracks)
				{	ls_SelSummary.NumberOfTracks=ls_SelSummary.NumberOfTracks+1;
					ls_SelSummary.SizeOfSelection=ls_SelSummary.SizeOfSelection+(ulong)itunesTrack.Size;
				}

				return ls_SelSummary;
					
			}
			return ls_SelSummary;
		}
		public SSelectionSummary getPlaylistSelectionSummary(string playlist)
		{
			SSelectionSummary ls_SelSummary=new SSelectionSummary();
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}

				iTunesLib.IITPlaylist lPlaylist=getPlaylist(playlist);
				if(lPlaylist==null)return ls_SelSummary;
				foreach(iTunesLib.IITTrack itunesTrack in lPlaylist.Tracks)
				{	ls_SelSummary.NumberOfTracks=ls_SelSummary.NumberOfTracks+1;
					ls_SelSummary.SizeOfSelection=ls_SelSummary.SizeOfSelection+(ulong)itunesTrack.Size;
				}
				
				return ls_SelSummary;
				
			}
			return ls_SelSummary;
		}
		public Queue getContentByArtist(string artist)
		{	Queue tracks = new Queue();
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}

				iTunesLib.IITTrackCollection tracksFromWS =_itunesApp.LibraryPlaylist.Search(artist,iTunesLib.ITPlaylistSearchField.ITPlaylistSearchFieldArtists);
				// No match gives null here, while getContentByAlbum gives an empty queue in the
				// same case, so callers must handle both.
				if(tracksFromWS==null)return null;
				s_mhltData ls_mhlt;
				foreach(iTunesLib.IITTrack itTrack in tracksFromWS)
				{	ls_mhlt=convertIITTrackToMHLT(itTrack);
					tracks.Enqueue(ls_mhlt);
				}
				return tracks;
				
			}
			return tracks;
		}
		public Queue getContentByAlbum(string album)
		{	Queue tracks = new Queue();
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}

				iTunesLib.IITTrackCollection tracksFromWS =_itunesApp.LibraryPlaylist.Search(album,iTunesLib.ITPlaylistSearchField.ITPlaylistSearchFieldAlbums);
				if(tracksFromWS==null)return tracks;
				s_mhltData ls_mhlt;
				foreach(iTunesLib.IITTrack itTrack in tracksFromWS)
				{	ls_mhlt=convertIITTrackToMHLT(itTrack);
					tracks.Enqueue(ls_mhlt);
				}
				return tracks;
				
			}
			return tracks;
		}
		public ArrayList getiTunesPlaylists()
		{	if(!_itunesInstalled)
			{	return null;
			}
			ArrayList lPlaylistNames=new ArrayList();
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}
			
				iTunesLib.IITSourceCollection sources=_itunesApp.Sources;
				iTunesLib.IITSource lSource;
				
				foreach(object sourcesHolder in sources)
				{	lSource=(IITSource)sourcesHolder;
					// Only playlists of library sources are listed, and of those only user
					// playlists other than "Party Shuffle" and "Videos".
					if(lSource.Kind==iTunesLib.ITSourceKind.ITSourceKindLibrary)
					{
						foreach(iTunesLib.IITPlaylist itplaylist in lSource.Playlists)
						{	if(itplaylist.Kind==iTunesLib.ITPlaylistKind.ITPlaylistKindUser &&itplaylist.Name!="Party Shuffle"&&itplaylist.Name!="Videos")
							{	lPlaylistNames.Add(itplaylist.Name);
							}
							
						}
					}
				}
				return lPlaylistNames;
				
			}
			return lPlaylistNames;
			
		}
		public Queue getPlaylistContent(string playlistName)
		{	Queue tracks = new Queue();
			for(int i=2;i>0;i--)
			{
				if(this._COMEnabled==false)
				{	System.Threading.Thread.Sleep(500);
					continue;
				}
				
				iTunesLib.IITPlaylist lPlaylist=getPlaylist(playlistName);
				if(lPlaylist==null)
				{	
					// Null means the lookup found no playlist, failed, or met disabled COM. This
					// differs from the empty queue returned for a playlist with no tracks.
					return null;
				}
				iTunesLib.IITTrackCollection tracksFromWS=lPlaylist.Tracks;
				s_mhltData ls_mhlt;
				foreach(iTunesLib.IITTrack itTrack in tracksFromWS)
				{	ls_mhlt=convertIITTrackToMHLT(itTrack);
					tracks.Enqueue(ls_mhlt);
				}
				return tracks;
				
			}
			return tracks;
		}
		public struct s_TrackData
		{
			public string FilePath;
			public ulong databaseID;
			public int Rating;
			public UInt32 PlayedCount;
			public DateTime PlayedDate;
			public UInt32 TrackNumber;
		}
		public struct SSelectionSummary
		{	public int NumberOfTracks;
			public ulong SizeOfSelection;
		}
		#endregion
		#region helper
		/// <summary>
		/// Copies the track's fields into a new s_mhltData. Fields with no source here, such as
		/// songID, sample_rate and the podcast fields, keep their defaults.
		/// </summary>
		private s_mhltData convertIITTrackToMHLT(iTunesLib.IITTrack itTrack)
		{
			s_mhltData ls_mhlt = new s_mhltData();
			ls_mhlt.artist=itTrack.Artist;
			ls_mhlt.album=itTrack.Album;
			ls_mhlt.track_name=itTrack.Name;
			ls_mhlt.track_number=(uint)itTrack.TrackNumber;
			ls_mhlt.total_track_number=(uint)itTrack.TrackCount;
			ls_mhlt.bit_rate=(uint) itTrack.BitRate;
			ls_mhlt.comment=itTrack.Comment;
			ls_mhlt.composer=itTrack.Composer;
			ls_mhlt.dateLastPlayed=itTrack.PlayedDate;
			ls_mhlt.duration=(uint)itTrack.Duration;
			ls_mhlt.file_size=(uint)itTrack.Size;
			ls_mhlt.genere=itTrack.Genre;
			ls_mhlt.grouping=itTrack.Grouping;
			// databaseID is filled from the track's Index.
			ls_mhlt.databaseID= (ulong)itTrack.Index;
			ls_mhlt.rating=(uint)itTrack.Rating;	
			// The kind names protected tracks, e.g. "Protected AAC audio file".
			ls_mhlt.kind=itTrack.KindAsString;
			if(ls_mhlt.kind!=null && ls_mhlt.kind.ToLower().IndexOf("protected")>=0)
			{
				ls_mhlt.trackProtection=true;
			}
			// Only file or CD tracks have a location, so other kinds leave path null and IsVideo
			// false.
			iTunesLib.IITFileOrCDTrack fileTrack=itTrack as iTunesLib.IITFileOrCDTrack;
			if(fileTrack!=null)
			{	ls_mhlt.path=fileTrack.Location;
				if(ls_mhlt.path!=null)
				{	if(ls_mhlt.path.ToLower().EndsWith(".m4v")|| ls_mhlt.path.ToLower().EndsWith(".mov") || ls_mhlt.path.ToLower().EndsWith(".avi")
						|| ls_mhlt.path.ToLower().EndsWith(".mpg")|| ls_mhlt.path.ToLower().EndsWith(".mpeg"))
					{	ls_mhlt.IsVideo=true;
					}
				}
			}			
			return ls_mhlt;
		}
		/// <summary>
		/// Looks the name up among the library source's playlists. Unlike the query methods, it
		/// does not wait when COM is disabled but returns null at once. Any lookup exception fires
		/// Debug.Assert and also returns null.
		/// </summary>
		private IITPlaylist getPlaylist(string playlist)
		{	if(!_itunesInstalled)
			{	return null;
			}
		
			iTunesLib.IITPlaylist Playlist=null;
			
			try
			{
				if(this._COMEnabled==false) return null;
				Playlist=_itunesApp.LibrarySource.Playlists.get_ItemByName(playlist);
			}
			catch(Exception e)
			{	Debug.Assert(false,e.Message);
				return null;
			}
			return Playlist;
		}
		private void _itunesApp_OnCOMCallsDisabledEvent(ITCOMDisabledReason reason)
		{
			_COMEnabled=false;
		}

		private void _itunesApp_OnCOMCallsEnabledEvent()
		{
			_COMEnabled=true;
		}

		/// <summary>
		/// Both ID arguments are ignored; subscribers only learn that the library changed.
		/// </summary>
		private void _itunesApp_OnDatabaseChangedEvent(object deletedObjectIDs, object changedObjectIDs)
		{	if(OniTunesUpdated!=null)
			{	OniTunesUpdated(this,new EventArgs());
			}
		}
		#endregion helper
	}
}
