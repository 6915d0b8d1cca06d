using System;
using System.Collections;
using was.pspf.video;

namespace was.pspf.photos
{
	/// <summary>
	/// This struct holds the playlist name, all the playlist details (sImageDetails), and the source type (library or playlist).
	/// THis is the data stored in a queue to be processed sequentially.
	/// </summary>
	public struct sCopyLists
	{
		public string PlayListName;
		public ArrayList memberTrackDetails;
		public ListFileTypes FileTypes;

		public sCopyLists(string name)
		{
			PlayListName = name;
			memberTrackDetails = new ArrayList();
			FileTypes = ListFileTypes.UNKNOWN;
		}

		/// <summary>
		/// The index is 1-based; zero or a negative index will throw, while one past the end is
		/// quietly ignored.
		/// </summary>
		public void markProcessed(int index, bool success)
		{
			// we use this this because our track index starts at 1
			if(index > memberTrackDetails.Count) { return; }
			// The struct is copied out of the ArrayList, so the change must be written back into
			// the same slot.
			PhotoCopyDetails tempTrack = (PhotoCopyDetails)memberTrackDetails[index-1];
			if(success)
			{
				tempTrack.CopyStatus = ECopyStatus.COPY_OK;
			}
			else
			{
				tempTrack.CopyStatus = ECopyStatus.COPY_FAIL;
			}
			memberTrackDetails[index-1] = tempTrack;
		}
	}

}
