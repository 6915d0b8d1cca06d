using System;
using System.Collections;
using System.IO;

namespace was.pspf
{
	/// <summary>
	/// Position of the file being copied: TrackNumber counts from 1 up to TotalTracks.
	/// </summary>
	public class CopyEventArgs : EventArgs
	{
		public int TrackNumber;
		public int TotalTracks;

		public CopyEventArgs(int trackNumber, int totalTracks)
		{
			TrackNumber = trackNumber;
			TotalTracks = totalTracks;
		}
	}

	public delegate void AllCopyCompleteEventHandler(object sender, CopyEventArgs cea);
	public delegate void CopyTrackCompleteEventHandler(object sender, CopyEventArgs cea);
	public delegate void CopyTrackStartedEventHandler(object sender, CopyEventArgs cea);

	/// <summary>
	/// Copies a queue of photos or tracks into one folder on the card, on the thread that runs
	/// CopyTracks. The events are raised on that thread; callers marshal them to their own.
	/// </summary>
	public class CopyThread
	{
		public event CopyTrackStartedEventHandler OnCopyTrackStart;
		public event CopyTrackCompleteEventHandler OnCopyTrackComplete;
		public event AllCopyCompleteEventHandler OnAllCopyingComplete;

		/// <summary>
		/// The files not yet copied; 0 once the copy has ended.
		/// </summary>
		public int tracksToCopy;

		/// <summary>
		/// Checked between files: once set, no further file is copied.
		/// </summary>
		public bool StopCopyAbort;

		/// <summary>
		/// The sources whose copy landed at the target; a move deletes only these.
		/// </summary>
		public ArrayList copiedSources = new ArrayList();

		private Queue _items;
		private string _target;

		/// <summary>
		/// The files go to root, or to root\folder when a folder is named.
		/// </summary>
		public CopyThread(Queue items, string root, string folder)
		{
			_items = items;
			_target = (folder == null || folder == "") ? root : root + "\\" + folder;
			tracksToCopy = items.Count;
		}

		/// <summary>
		/// Thread entry. A file that fails is skipped; OnAllCopyingComplete is raised once at the end,
		/// also after an abort or an error.
		/// </summary>
		public void CopyTracks()
		{
			int total = _items.Count;
			int number = 0;
			try
			{
				Directory.CreateDirectory(_target);
				while(_items.Count > 0 && !StopCopyAbort)
				{
					string source = sourceOf(_items.Dequeue());
					number++;
					CopyEventArgs cea = new CopyEventArgs(number, total);
					if(OnCopyTrackStart != null)
						OnCopyTrackStart(this, cea);
					try
					{
						string destination = _target + "\\" + Path.GetFileName(source);
						if(!samePath(source, destination))
						{
							File.Copy(source, destination, true);
							copiedSources.Add(source);
						}
					}
					catch(Exception e)
					{
						Console.WriteLine("Copy failed: " + e.Message);
					}
					tracksToCopy--;
					if(OnCopyTrackComplete != null)
						OnCopyTrackComplete(this, cea);
				}
			}
			catch(Exception e)
			{
				Console.WriteLine("Copy stopped: " + e.Message);
			}
			finally
			{
				tracksToCopy = 0;
				if(OnAllCopyingComplete != null)
					OnAllCopyingComplete(this, new CopyEventArgs(number, total));
			}
		}

		private static string sourceOf(object item)
		{
			if(item is was.pspf.photos.PhotoCopyDetails)
				return ((was.pspf.photos.PhotoCopyDetails)item).SourcePath;
			if(item is was.pspf.music.s_mhltData)
				return ((was.pspf.music.s_mhltData)item).path;
			return ((was.pspf.video.s_mhltData)item).path;
		}

		private static bool samePath(string a, string b)
		{
			return string.Compare(Path.GetFullPath(a.Replace('\\', Path.DirectorySeparatorChar)),
				Path.GetFullPath(b.Replace('\\', Path.DirectorySeparatorChar)), true) == 0;
		}
	}
}
