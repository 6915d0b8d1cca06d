using System.Collections;
using was.pspf.video;

namespace was.pspf.photos
{
	public class CopyList
	{
		private Queue _copyLists;
		private int _trackCount;
		private int _currentTrack;
		/// <summary>
		/// This holds a copy of the dequeued struct; its ArrayList is shared, so marking tracks
		/// here updates the list's own entries.
		/// </summary>
		private sCopyLists _currentCopyList;
		// we use this flag to allow for a different library/playlist message when
		// the current operation is carried out over all the playlists in the library.
		private bool _isLibraryPlusPlaylists;

		#region public properties

		public int TrackCount
		{
			get { return _trackCount; }
		}
		public int CurrentTrack
		{
			get { return _currentTrack; }
		}
		public bool LibraryPlusPlaylists
		{
			get { return _isLibraryPlusPlaylists; }
		}

		#endregion

		public CopyList()
		{
			_copyLists = new Queue();
			_trackCount = 0;
			// Tracks are numbered from 1 to match markProcessed, which subtracts one.
			_currentTrack = 1;
		}

		public void AddList(sCopyLists list)
		{
			_copyLists.Enqueue(list);
			// The total counts tracks across every list queued, so with lists of 3 and 5 it
			// reaches 8.
			_trackCount += list.memberTrackDetails.Count;
		}

		public sCopyLists GetNextList()
		{
			// Throws when the queue is empty, so check AllListsCopied first. Tracks are counted
			// again from 1 in each list.
			_currentCopyList = (sCopyLists)_copyLists.Dequeue();
			_currentTrack = 1;
			return _currentCopyList;
		}

		public sCopyLists GetCurrentList()
		{
			return _currentCopyList;
		}

		public bool AllListsCopied()
		{
			if(_copyLists.Count != 0) { return false; }
			return true;
		}

		public void InformTrackCopied(bool success)
		{
			_currentCopyList.markProcessed(_currentTrack, success);
			_currentTrack ++;
		}

		public void Clear()
		{
			_trackCount = 0;
			_currentTrack = 1;
			_copyLists.Clear();
		}

	}
}
