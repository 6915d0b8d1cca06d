/*
 * Tracks the copying of playlists track by track: each sCopyLists holds a name and an ArrayList of
 * s_mhltData track records, and CopyList queues these lists and totals their tracks. A caller adds
 * lists, takes them one at a time with GetNextList, and reports each track's outcome in list order
 * with InformTrackCopied. GetDBIDQueue then yields the database IDs of tracks not yet marked as
 * copied or failed.
 */
using System;
using System.Collections;
using was.pspf.video;

namespace was.pspf.music
{
    ///
    /// Summary description for s_mhltData.
    ///
    public struct s_mhltData
    {
        public string track_name;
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

        public UInt32 songID;

        public DateTime dateAdded;
        public DateTime dateLastPlayed;
        // this databaseID is really a 64 bit value, not a 32 bit
        public UInt64 databaseID;

        public uint rating;

        public string podcastShownote;
        public string podcastShowURL;

        public int songIndex;
        public uint playCount;

        public override string ToString()
        {
            // Joins the fields with "|", for example "Song|Album|Artist".
            return track_name + "|" + album + "|" + artist;
        }

        public bool IsPodcast;
        public bool IsVideo;
        public ECopyStatus CopyStatus;
        public bool PlayFail;
    };

    ///
    /// Summary description for sCopyLists.
    ///
    public struct sCopyLists
    {
        public string PlayListName;
        /// <summary>
        /// Each copy of this struct shares the same ArrayList, so status changes made through one
        /// copy are seen by all.
        /// </summary>
        public ArrayList memberTrackDetails;
        public ListFileTypes FileTypes;

        /// <summary>
        /// Static, so one retry budget is shared by every instance; GetDBIDQueue sets it back to 3
        /// when a call finishes.
        /// </summary>
        private static int retryCount = 3;

        public sCopyLists(string name)
        {
            PlayListName = name;
            memberTrackDetails = new ArrayList();
            FileTypes = ListFileTypes.UNKNOWN;
        }

        public Queue GetDBIDQueue()
        {
            Queue retQ = new Queue();
            try
            {
                foreach (s_mhltData track in memberTrackDetails)
                {
                    // Tracks already reported through markProcessed are skipped.
                    if (track.CopyStatus != ECopyStatus.COPY_OK &&
                        track.CopyStatus != ECopyStatus.COPY_FAIL)
                        retQ.Enqueue(track.databaseID);
                }
            }
            catch (Exception e)
            {
                // Waits two seconds and rebuilds the queue, up to three times; after that,
                // whatever was queued before the last failure is returned.
                if (retryCount > 0)
                {
                    System.Threading.Thread.Sleep(2000);
                    --retryCount;
                    Console.WriteLine("GetDBIDQueue() : retry");
                    return GetDBIDQueue();
                }
            }
            retryCount = 3;
            return retQ;
        }

        public void markProcessed(int index, bool success)
        {
            // Index is 1-based, matching CopyList's track count; an index past the end is ignored,
            // e.g. 4 on a three-track list.
            if (index > memberTrackDetails.Count)
                return;

            s_mhltData track = (s_mhltData)memberTrackDetails[index - 1];
            if (success)
                track.CopyStatus = ECopyStatus.COPY_OK;
            else
                track.CopyStatus = ECopyStatus.COPY_FAIL;

            // The element is a struct, so the changed copy must be stored back or the new status
            // is lost.
            memberTrackDetails[index - 1] = track;
        }
    };

    ///
    /// Summary description for CopyList.
    ///
    public class CopyList
    {
        private Queue _copyLists;
        /// <summary>
        /// Sums the tracks of every list added since construction or Clear; taking lists from the
        /// queue does not lower it.
        /// </summary>
        private int _trackCount;
        private int _currentTrack;
        private bool _isLibraryPlusPlaylists;
        private sCopyLists _currentCopyList;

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

        public CopyList()
        {
            _copyLists = new Queue();
            _trackCount = 0;
            _currentTrack = 1;
        }

        public void AddList(sCopyLists list)
        {
            _copyLists.Enqueue(list);
            _trackCount += list.memberTrackDetails.Count;
        }

        public sCopyLists GetNextList()
        {
            // Throws when the queue is empty; check AllListsCopied first. Tracks are counted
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
            return (_copyLists.Count == 0);
        }

        public void InformTrackCopied(bool success)
        {
            // Uses the track's position within the current list.
            _currentCopyList.markProcessed(_currentTrack, success);
            // With three tracks, three calls mark items 1 to 3 and leave this at 4; later calls
            // are ignored by markProcessed.
            _currentTrack++;
        }

        public void Clear()
        {
            // The current list is kept, so GetCurrentList still returns it.
            _trackCount = 0;
            _currentTrack = 1;
            _copyLists.Clear();
        }
    }
}
