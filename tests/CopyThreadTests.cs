/*
 * Tests CopyThread with queues of photo copy details, and the photo and music CopyList classes
 * directly, with no window. Photos builds each queue in the order its paths are given. The tests
 * cover where files land, that a file already at its destination is not copied onto itself, and
 * how many start and completion events an error, an abort or an unusable destination raises. They
 * also check that per-track copy results are marked on the list currently being copied.
 */
using System;
using System.Collections;
using System.IO;
using was.pspf;
using was.pspf.photos;
using was.pspf.video;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	public class CopyThreadTests
	{
		/// <summary>
		/// Each path becomes a PhotoCopyDetails built with true, with only SourcePath set.
		/// </summary>
		private static Queue Photos(params string[] paths)
		{
			Queue q = new Queue();
			foreach (string p in paths)
			{
				PhotoCopyDetails pcd = new PhotoCopyDetails(true);
				pcd.SourcePath = p;
				q.Enqueue(pcd);
			}
			return q;
		}

		[Fact]
		public void FilesGoToTheRootOrItsNamedFolderAndSelfCopiesAreSkipped()
		{
			string root = Make();
			string a = Write(Path.Combine(Make(), "a.jpg"), new byte[] { 1 });
			// A null folder name puts the file straight into the root.
			new CopyThread(Photos(a), root, null).CopyTracks();
			Assert.True(File.Exists(Path.Combine(root, "a.jpg")));

			CopyThread into = new CopyThread(Photos(a), root, "Album");
			// tracksToCopy counts the queued items before the copy and is expected to drop to 0
			// once all are done.
			Assert.Equal(1, into.tracksToCopy);
			into.CopyTracks();
			Assert.True(File.Exists(Path.Combine(root, "Album", "a.jpg")));
			Assert.Equal(0, into.tracksToCopy);

			string onCard = Write(Path.Combine(root, "b.jpg"), new byte[] { 2, 3 });
			// The source is already at its own destination, since the folder name is empty and the
			// file sits in the root. Its bytes must stay {2, 3}, so the copy must leave it alone.
			new CopyThread(Photos(onCard), root, "").CopyTracks();
			Assert.Equal(new byte[] { 2, 3 }, File.ReadAllBytes(onCard));
		}

		[Fact]
		public void CompletionIsRaisedOnceAfterAnErrorOrAnAbort()
		{
			string root = Make();
			string good = Write(Path.Combine(Make(), "good.jpg"), new byte[] { 1 });
			int started = 0, completed = 0;
			// The first source does not exist. Start must still be raised for both tracks,
			// numbered 1 and 2 of 2, and completion once, and the good file must still be copied.
			CopyThread ct = new CopyThread(Photos(Path.Combine(root, "missing.jpg"), good), root, "x");
			ct.OnCopyTrackStart += (s, cea) => { started++; Assert.Equal(2, cea.TotalTracks); Assert.Equal(started, cea.TrackNumber); };
			ct.OnAllCopyingComplete += (s, cea) => completed++;
			ct.CopyTracks();
			Assert.Equal(2, started);
			Assert.Equal(1, completed);
			Assert.True(File.Exists(Path.Combine(root, "x", "good.jpg")));

			completed = 0;
			CopyThread aborted = new CopyThread(Photos(good, good), Make(), null);
			// Setting StopCopyAbort after the first track stops the second. Completion comes once,
			// reporting track 1, and tracksToCopy still ends at 0.
			aborted.OnCopyTrackComplete += (s, cea) => aborted.StopCopyAbort = true;
			aborted.OnAllCopyingComplete += (s, cea) => { completed++; Assert.Equal(1, cea.TrackNumber); };
			aborted.CopyTracks();
			Assert.Equal(1, completed);
			Assert.Equal(0, aborted.tracksToCopy);

			completed = 0;
			// The destination root is a file, so the "sub" folder cannot be made under it.
			// Completion is still expected exactly once.
			CopyThread blocked = new CopyThread(Photos(good), Write(Path.Combine(Make(), "file"), new byte[1]), "sub");
			blocked.OnAllCopyingComplete += (s, cea) => completed++;
			blocked.CopyTracks();
			Assert.Equal(1, completed);
		}

		[Fact]
		public void ListsCopiedOneAfterAnotherAreMarkedByTheirOwnTracks()
		{
			// InformTrackCopied marks the next track of the list last taken by GetNextList. After
			// the second GetNextList, true then false mark the second list's tracks COPY_OK and
			// COPY_FAIL.
			CopyList photos = new CopyList();
			sCopyLists first = new sCopyLists("first"), second = new sCopyLists("second");
			first.memberTrackDetails.Add(new PhotoCopyDetails(true));
			second.memberTrackDetails.AddRange(new[] { new PhotoCopyDetails(true), new PhotoCopyDetails(true) });
			photos.AddList(first);
			photos.AddList(second);
			photos.GetNextList();
			photos.InformTrackCopied(true);
			photos.GetNextList();
			photos.InformTrackCopied(true);
			photos.InformTrackCopied(false);
			Assert.Equal(ECopyStatus.COPY_OK, ((PhotoCopyDetails)second.memberTrackDetails[0]).CopyStatus);
			Assert.Equal(ECopyStatus.COPY_FAIL, ((PhotoCopyDetails)second.memberTrackDetails[1]).CopyStatus);

			// The music CopyList keeps the same rule: the false result lands on the second list's
			// only track.
			was.pspf.music.CopyList music = new was.pspf.music.CopyList();
			was.pspf.music.sCopyLists one = new was.pspf.music.sCopyLists("one"), two = new was.pspf.music.sCopyLists("two");
			one.memberTrackDetails.Add(new was.pspf.music.s_mhltData());
			two.memberTrackDetails.Add(new was.pspf.music.s_mhltData());
			music.AddList(one);
			music.AddList(two);
			music.GetNextList();
			music.InformTrackCopied(true);
			music.GetNextList();
			music.InformTrackCopied(false);
			Assert.Equal(ECopyStatus.COPY_FAIL, ((was.pspf.music.s_mhltData)two.memberTrackDetails[0]).CopyStatus);
		}
	}
}
