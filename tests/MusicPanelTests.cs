/*
 * Drives the music panel by calling its private event handlers on a hosted control. The card
 * directory starts with two tracks in a Rock folder. A library directory holds four tracks and one
 * playlist, and the iTunes wrapper reads it through PSPF_ITUNES_LIBRARY. Copies finish in the
 * background, so results are awaited with WaitFor, and dialogs are answered through Answer.With.
 * Each test first calls Connect, or builds the control itself, and Dispose shuts the control down
 * and closes every open form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using was.customcontrols;
using was.pspf;
using was.pspf.music;
using was.pspf.registry;
using was.pspf.video;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so the directories, files and environment setting
	/// made in the constructor are fresh for every test.
	/// </summary>
	public class MusicPanelTests : IDisposable
	{
		/// <summary>
		/// _card is the device root the panel is pointed at; _library holds the music library.
		/// </summary>
		private readonly string _card = Make();
		private readonly string _library = Make();
		private PSPFMusicControl _music;

		public MusicPanelTests()
		{
			// Two tracks of length 1500 on the card. The playback tests expect a seek range near
			// 1500 and a listed size of 11.8 KB for them.
			Wav(Path.Combine(_card, "PSP", "MUSIC", "Rock", "one.wav"), 1500);
			Wav(Path.Combine(_card, "PSP", "MUSIC", "Rock", "two.wav"), 1500);
			// Four library tracks under artist/album folders, all with the same length argument,
			// so the files are the same size.
			Wav(Path.Combine(_library, "The Beatles", "Abbey Road", "Come Together.wav"), 100);
			Wav(Path.Combine(_library, "The Beatles", "Help", "Yesterday.wav"), 100);
			Wav(Path.Combine(_library, "ABBA", "Gold", "SOS.wav"), 100);
			Wav(Path.Combine(_library, "Cream", "Wheels of Fire", "White Room.wav"), 100);
			// The playlist names two tracks by paths relative to the library, and it appears as
			// the source Road.
			File.WriteAllText(Path.Combine(_library, "Road.m3u"), "#EXTM3U\nABBA/Gold/SOS.wav\nCream/Wheels of Fire/White Room.wav\n");
			// NoITunesLibraryShowsTheNotice points this variable at a missing folder instead.
			Environment.SetEnvironmentVariable("PSPF_ITUNES_LIBRARY", _library);
		}

		public void Dispose()
		{
			// closedown is called only when the test created a control.
			if (_music != null) _music.closedown();
			// OpenForms is copied first because closing a form removes it from that collection
			// during the loop.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Close();
			// Clears the QuickTime setting made by the QuickTime test so it does not carry over to
			// later tests.
			Environment.SetEnvironmentVariable("PSPF_QUICKTIME", null);
		}

		/// <summary>
		/// Order matters: the control is hosted, then initiated, and pspPath is set last. Tests
		/// read the tree right after Connect, and later reassign pspPath to make the tree pick up
		/// new folders.
		/// </summary>
		private void Connect(bool demo = false)
		{
			_music = new PSPFMusicControl();
			Host(_music);
			_music.initiateMusicControl(demo);
			_music.pspPath = _card;
		}

		/// <summary>
		/// These properties look the control up on each use, so they refer to the current control.
		/// </summary>
		private TreeView Tree { get { return Get<TreeView>(_music, "treeViewPSPMusicFolders"); } }
		private ListView Tracks { get { return Get<ListView>(_music, "listViewTracks"); } }
		private string Folder(string name) { return Path.Combine(_card, "PSP", "MUSIC", name); }

		private void SelectFolder(string name)
		{
			// null selects the root node; a name selects that child of the root. DoEvents lets the
			// selection handlers fill the track list before the test reads it.
			Tree.SelectedNode = name == null ? Tree.Nodes[0] : Tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == name);
			Application.DoEvents();
		}

		private void SelectTracks(params string[] titles)
		{
			// Sets the selection state of every item, clearing any item not named, so the
			// selection is exactly the given titles.
			foreach (ListViewItem i in Tracks.Items)
				i.Selected = titles.Contains(i.Text);
			Application.DoEvents();
		}

		[Fact]
		public void CardIsListedWithTracksAndSizes()
		{
			Connect();
			// Connecting also creates a MUSIC folder at the card root, outside PSP.
			Assert.True(Directory.Exists(Path.Combine(_card, "MUSIC")));
			Assert.Equal("PSP Music", Tree.Nodes[0].Text);
			Assert.Equal(new[] { "Rock" }, Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
			SelectFolder("Rock");
			Assert.Equal(new[] { "one", "two" }, Tracks.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(t => t));
			// Each track of length 1500 is listed with a size of 11.8 KB.
			Assert.All(Tracks.Items.Cast<ListViewItem>(), i => Assert.Equal("11.8 KB", i.SubItems[1].Text));
		}

		[Fact]
		public void MusicAndFoldersAreAddedWithProgress()
		{
			Connect();
			SelectFolder("Rock");
			string source = Make();
			string a = Wav(Path.Combine(source, "a.wav"), 10), b = Wav(Path.Combine(source, "b.wav"), 10);
			// Answer.Files answers the file dialog with both paths. The copy completes in the
			// background, hence WaitFor.
			using (Answer.With(Answer.Files(a, b)))
				Click(_music, "labelAddMusic_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Rock"), "a.wav")) && File.Exists(Path.Combine(Folder("Rock"), "b.wav"))));
			// WaitFor's result is ignored here; the assertion on the next line reports a failure
			// instead.
			WaitFor(() => Get<Label>(_music, "labelCopyToPSPProgress").Text == "Copying track 2 of 2 to PSP");
			Assert.Equal("Copying track 2 of 2 to PSP", Get<Label>(_music, "labelCopyToPSPProgress").Text);
			// A file with no extension is still copied by Add Music. The folder route below, by
			// contrast, skips files that are not music.
			string plain = Write(Path.Combine(source, "notes"), new byte[3]);
			using (Answer.With(Answer.Files(plain)))
				Click(_music, "labelAddMusic_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Rock"), "notes"))));

			string album = Path.Combine(Make(), "Album");
			Wav(Path.Combine(album, "x.wav"), 10);
			Write(Path.Combine(album, "cover.jpg"), new byte[4]);
			// With the root selected, the chosen folder is added as a new top-level folder named
			// after its source.
			SelectFolder(null);
			FolderBrowserDialog browse = Get<FolderBrowserDialog>(_music, "folderBrowserDialog1");
			// The answer sets the FolderBrowserDialog's path before pressing OK, so the handler
			// finds the chosen folder on that component.
			using (Answer.With(f => { browse.SelectedPath = album; Answer.Click("OK")(f); }))
				Click(_music, "labelAddFolder_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Album"), "x.wav"))));
			// cover.jpg is not music and is left behind.
			Assert.False(File.Exists(Path.Combine(Folder("Album"), "cover.jpg")));

			string rock = Path.Combine(Make(), "Rock");
			Wav(Path.Combine(rock, "y.wav"), 10);
			// Two answers: the first picks a folder named Rock, which already exists on the card,
			// and the second dismisses the message box whose text Seen records.
			using (Answer a1 = Answer.With(f => { browse.SelectedPath = rock; Answer.Click("OK")(f); }, Answer.Click("OK")))
			{
				Click(_music, "labelAddFolder_Click");
				Assert.StartsWith("Folder allready exists", a1.Seen.Last());
			}
			string quiet = Path.Combine(Make(), "Quiet");
			Write(Path.Combine(quiet, "notes.txt"), new byte[1]);
			// A folder holding only a text file is refused, and no folder is made on the card.
			using (Answer a2 = Answer.With(f => { browse.SelectedPath = quiet; Answer.Click("OK")(f); }, Answer.Click("OK")))
			{
				Click(_music, "labelAddFolder_Click");
				Assert.StartsWith("No music detected", a2.Seen.Last());
			}
			Assert.False(Directory.Exists(Folder("Quiet")));
		}

		[Fact]
		public void DroppedFilesAreCopiedAndDraggedTracksMoved()
		{
			// Pop is created before connecting so it is in the tree as a drop target.
			Directory.CreateDirectory(Folder("Pop"));
			Connect();
			SelectFolder("Rock");
			string dropped = Wav(Path.Combine(Make(), "dropped.wav"), 10);
			// File paths dropped on the track list are copied into the selected folder. The
			// progress panel hiding marks the end of the copy.
			Drop(_music, "listViewTracks_DragDrop", Tracks, new[] { dropped });
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Rock"), "dropped.wav")) && !Get<Panel>(_music, "panelCopyToPSPProgress").Visible));
			ListViewItem two = Tracks.Items.Cast<ListViewItem>().First(i => i.Text == "two");
			// Dropping onto a track's bounds also copies the new file into the same folder.
			Drop(_music, "listViewTracks_DragDrop", Tracks, new[] { Wav(Path.Combine(Make(), "ontrack.wav"), 10) }, two.Bounds);
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Rock"), "ontrack.wav")) && !Get<Panel>(_music, "panelCopyToPSPProgress").Visible));

			ListViewItem one = Tracks.Items.Cast<ListViewItem>().First(i => i.Text == "one");
			TreeNode pop = Tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Pop");
			// Dragging a track item onto another folder node moves it: the file appears in Pop and
			// is gone from Rock.
			Drop(_music, "treeViewPSPMusicFolders_DragDrop", Tree, one, pop.Bounds);
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Pop"), "one.wav")) && !File.Exists(Path.Combine(Folder("Rock"), "one.wav"))));

			SelectFolder("Rock");
			// A new one.wav is added to Rock, the name that was just moved away.
			using (Answer.With(Answer.Files(Wav(Path.Combine(Make(), "one.wav"), 10))))
				Click(_music, "labelAddMusic_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Rock"), "one.wav")) && !Get<Panel>(_music, "panelCopyToPSPProgress").Visible));

			two = Tracks.Items.Cast<ListViewItem>().First(i => i.Text == "two");
			TreeNode rock = Tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Rock");
			// Dropping a track onto its own folder must empty the pending-delete list and leave
			// the file in place. A move onto the source folder therefore does not delete the
			// track.
			Drop(_music, "treeViewPSPMusicFolders_DragDrop", Tree, two, rock.Bounds);
			Assert.True(WaitFor(() => Get<ArrayList>(_music, "_pathsToDelete").Count == 0));
			Assert.True(File.Exists(Path.Combine(Folder("Rock"), "two.wav")));

			_music.pspDisconnected();
			// After disconnection a drop of file paths on the tree must not throw. The test makes
			// no assertion beyond that.
			Drop(_music, "treeViewPSPMusicFolders_DragDrop", Tree, new[] { dropped });
		}

		[Fact]
		public void PlayPauseNextSeekAndDeleteWhilePlaying()
		{
			Connect();
			// When the player is available, the play button is visible and the volume starts at 0.
			Assert.True(Get<Label>(_music, "labelPlayButton").Visible);
			Assert.Equal(0, Get<was.mediarouter.IMediaRouter>(_music, "mediaplayer").getVolume());
			SelectFolder("Rock");
			string first = Tracks.Items[0].Text, second = Tracks.Items[1].Text;
			SelectTracks(first);
			Click(_music, "labelPlayButton_Click");
			Label nowPlaying = Get<Label>(_music, "labelCurrentlyPlaying");
			CmovableProgressbar seek = Get<CmovableProgressbar>(_music, "cmovableProgressbar1");
			// The seek maximum is awaited along with the title, since both must be set before the
			// range check.
			Assert.True(WaitFor(() => nowPlaying.Text == first && seek.MaximumPosition > 0));
			// The seek maximum matches the track's length of 1500, within 50 either way.
			Assert.InRange(seek.MaximumPosition, 1450, 1550);

			was.mediarouter.IMediaRouter player = Get<was.mediarouter.IMediaRouter>(_music, "mediaplayer");
			// The play button toggles: a second click pauses, and Stop clears the paused state, so
			// the next click plays again.
			Click(_music, "labelPlayButton_Click");
			Assert.True(player.IsPaused());
			player.Stop();
			Assert.False(player.IsPaused());
			Click(_music, "labelPlayButton_Click");
			Assert.True(player.IsPlaying());

			Click(_music, "labelButtonNext_Click");
			Assert.True(WaitFor(() => nowPlaying.Text == second));
			// The handler is called as if the user dragged the slider to 1000. The track time is
			// then expected between 990 and 1200.
			Call(_music, "cmovableProgressbar1_OnSliderPositionMovedEvent", seek, new SliderPositionMovedEventArgs { Position = 1000, manualMoved = true });
			Assert.InRange(player.getTrackTime(), 990, 1200);

			SelectTracks(second);
			// Deleting the track that is playing stops the player and removes the file.
			Click(_music, "labelDelete_Click");
			Assert.False(player.IsPlaying());
			Assert.False(File.Exists(Path.Combine(Folder("Rock"), second + ".wav")));
		}

		[Fact]
		public void PlayingRunsOnToTheEndOfTheList()
		{
			Connect();
			SelectFolder("Rock");
			string first = Tracks.Items[0].Text, second = Tracks.Items[1].Text;
			SelectTracks(first);
			Click(_music, "labelPlayButton_Click");
			Label nowPlaying = Get<Label>(_music, "labelCurrentlyPlaying");
			// Playback moves on to the next track by itself when the first one ends.
			Assert.True(WaitFor(() => nowPlaying.Text == second));
			CmovableProgressbar seek = Get<CmovableProgressbar>(_music, "cmovableProgressbar1");
			// Seeking the last track close to its end lets the list finish quickly. The
			// now-playing panel hides once nothing is left to play.
			Call(_music, "cmovableProgressbar1_OnSliderPositionMovedEvent", seek, new SliderPositionMovedEventArgs { Position = 1000, manualMoved = true });
			Assert.InRange(Get<was.mediarouter.IMediaRouter>(_music, "mediaplayer").getTrackTime(), 990, 1200);
			Assert.True(WaitFor(() => !Get<Panel>(_music, "panelCurrentlyPlaying").Visible));
		}

		[Fact]
		public void FoldersAreCreatedAndTracksRenamed()
		{
			Connect();
			// The folder-name dialog is answered by typing into its first TextBox and pressing OK.
			using (Answer.With(f => { Answer.Controls(f).OfType<TextBox>().First().Text = "Jazz"; Answer.Click("OK")(f); }))
				Click(_music, "labelCreateFolder_Click");
			Assert.True(Directory.Exists(Folder("Jazz")));

			Wav(Path.Combine(Folder("Jazz"), "Jazz.wav"), 10);
			SelectFolder("Jazz");
			SelectTracks("Jazz");
			ListViewItem track = Tracks.SelectedItems[0];
			// Renames go through the BeforeLabelEdit and AfterLabelEdit pair. The file keeps its
			// .wav extension, so the new label becomes Jazz Remastered.wav.
			Call(_music, "listViewTracks_BeforeLabelEdit", Tracks, new LabelEditEventArgs(track.Index));
			Call(_music, "listViewTracks_AfterLabelEdit", Tracks, new LabelEditEventArgs(track.Index, "Jazz Remastered"));
			Assert.True(File.Exists(Path.Combine(Folder("Jazz"), "Jazz Remastered.wav")));
			Assert.False(File.Exists(Path.Combine(Folder("Jazz"), "Jazz.wav")));

			SelectTracks("Jazz Remastered");
			track = Tracks.SelectedItems[0];
			Call(_music, "listViewTracks_BeforeLabelEdit", Tracks, new LabelEditEventArgs(track.Index));
			// A name containing a slash is refused, and the file keeps its current name.
			Call(_music, "listViewTracks_AfterLabelEdit", Tracks, new LabelEditEventArgs(track.Index, "Jazz/Live"));
			Assert.True(File.Exists(Path.Combine(Folder("Jazz"), "Jazz Remastered.wav")));

			// Forty extra folders make the tree long enough to scroll. Reassigning pspPath reloads
			// the tree so they appear.
			for (int i = 0; i < 40; i++)
				Directory.CreateDirectory(Folder("Album" + i));
			_music.pspPath = _card;
			// With the root scrolled out of view, opening the context menu disables Delete.
			// Clicking it anyway deletes no folder.
			ScrollPastRoot(Tree);
			Call(_music, "contextMenuStripTreeView_Opening", Tree, new CancelEventArgs());
			Assert.False(Get<ToolStripMenuItem>(_music, "deleteToolStripMenuItemTreeView").Enabled);
			Click(_music, "deleteToolStripMenuItemTreeView_Click");
			Assert.True(Directory.Exists(Folder("Rock")));
		}

		[Fact]
		public void ITunesLibraryIsBrowsedAndCopied()
		{
			Connect();
			// Opening the iTunes view lists the library and each playlist as sources.
			Click(_music, "labeliTunes_Click");
			ListView sources = Get<ListView>(_music, "listViewSource");
			ListBox artists = Get<ListBox>(_music, "listBoxArtists"), albums = Get<ListBox>(_music, "listBoxAlbums");
			Assert.Equal(new[] { "Library", "Road" }, sources.Items.Cast<ListViewItem>().Select(i => i.Text));
			// The order ABBA, The Beatles, Cream is alphabetical only when the leading The is
			// ignored.
			Assert.Equal(new object[] { "ABBA", "The Beatles", "Cream" }, artists.Items.Cast<object>());

			artists.SelectedItem = "The Beatles";
			Application.DoEvents();
			Assert.Equal(new object[] { "Abbey Road", "Help" }, albums.Items.Cast<object>());
			// Selecting an artist lists its albums and sums its tracks. Copying then creates a
			// card folder named after the artist.
			Assert.Equal("Your selection contains 2 tracks.", Get<Label>(_music, "labelSelectionSummary").Text);
			Click(_music, "labelCopyfromiTunes_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("The Beatles"), "Yesterday.wav"))));

			// With an album selected, the folder takes the album's name instead.
			albums.SelectedItem = "Abbey Road";
			Application.DoEvents();
			// Waits for the copy label to read Copy Selection again before the next copy starts.
			WaitFor(() => Get<Label>(_music, "labelCopyfromiTunes").Text == "Copy Selection");
			Click(_music, "labelCopyfromiTunes_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Abbey Road"), "Come Together.wav"))));

			// Selecting the playlist source copies its two tracks into a folder named after the
			// playlist.
			sources.Items[1].Selected = true;
			Application.DoEvents();
			Assert.Equal("Your selection contains 2 tracks.", Get<Label>(_music, "labelSelectionSummary").Text);
			WaitFor(() => Get<Label>(_music, "labelCopyfromiTunes").Text == "Copy Selection");
			Click(_music, "labelCopyfromiTunes_Click");
			Assert.True(WaitFor(() => File.Exists(Path.Combine(Folder("Road"), "SOS.wav")) && File.Exists(Path.Combine(Folder("Road"), "White Room.wav"))));

			// The Library source with no artist or album selected copies into the MUSIC folder
			// itself. GetFiles is not recursive, so the count of four covers only top-level files.
			sources.Items[1].Selected = false;
			sources.Items[0].Selected = true;
			albums.ClearSelected();
			artists.ClearSelected();
			Application.DoEvents();
			WaitFor(() => Get<Label>(_music, "labelCopyfromiTunes").Text == "Copy Selection");
			Click(_music, "labelCopyfromiTunes_Click");
			Assert.True(WaitFor(() => Directory.GetFiles(Path.Combine(_card, "PSP", "MUSIC")).Length == 4));
		}

		[Fact]
		public void NoITunesLibraryShowsTheNotice()
		{
			// Points the library variable at a folder that does not exist. The wrapper then
			// reports iTunes as not installed, and the notice panel shows.
			Environment.SetEnvironmentVariable("PSPF_ITUNES_LIBRARY", Path.Combine(_library, "none"));
			Connect();
			Click(_music, "labeliTunes_Click");
			Assert.True(Get<Panel>(_music, "panelNoiTunes").Visible);
			Assert.False(Get<iTunesWrapper>(_music, "_iTunes").IsiTunesInstalled);
		}

		[Fact]
		public void WithoutQuickTimeThePlayControlsHideAndTheNoticeCanBeSilenced()
		{
			// show_qt is set true so the missing-QuickTime notice appears. The answer ticks its
			// check box to silence it.
			Environment.SetEnvironmentVariable("PSPF_QUICKTIME", "absent");
			CRegEntry.setKeyValue("show_qt", bool.TrueString);
			_music = new PSPFMusicControl();
			Host(_music);
			using (Answer a = Answer.With(f => { Answer.Controls(f).OfType<CheckBox>().First().Checked = true; Answer.Click("OK")(f); }))
			{
				_music.initiateMusicControl(false);
				// Exactly one dialog appears during initiation.
				Assert.Single(a.Seen);
			}
			Assert.False(Get<Label>(_music, "labelPlayButton").Visible);
			// The ticked box stores false in show_qt. The next initiation, on a control that is
			// not even hosted, therefore shows no dialog.
			Assert.Equal(bool.FalseString, CRegEntry.readKeyValue("show_qt"));
			using (Answer none = Answer.With())
			{
				new PSPFMusicControl().initiateMusicControl(false);
				Assert.Empty(none.Seen);
			}
		}

		[Fact]
		public void DemoQuotaRefusesALargeBatch()
		{
			// The stored count is written as 1 + 38. By the assertions, a batch of two is refused
			// with a demo message, nothing is copied, and the count is unchanged.
			CRegEntry.setKeyValue("mc_cnt", 1 + 38);
			Connect(true);
			SelectFolder("Rock");
			string source = Make();
			string a = Wav(Path.Combine(source, "a.wav"), 10), b = Wav(Path.Combine(source, "b.wav"), 10);
			using (Answer answer = Answer.With(Answer.Files(a, b), Answer.Click("OK")))
			{
				Click(_music, "labelAddMusic_Click");
				Assert.StartsWith("PSP Feeder Demo", answer.Seen.Last());
			}
			Assert.False(File.Exists(Path.Combine(Folder("Rock"), "a.wav")));
			Assert.Equal(1 + 38, CRegEntry.readKeyValue("mc_cnt"));
		}

		[Fact]
		public void SelectionRunsFromTheChosenTrackAndFoldersExpand()
		{
			// A third track in Rock and another in a subfolder named Live.
			Wav(Path.Combine(Folder("Rock"), "three.wav"), 10);
			Wav(Path.Combine(Folder("Rock"), "Live", "encore.wav"), 10);
			Connect();
			SelectFolder("Rock");
			Func<string[]> names = () => ((Queue)Call(_music, "createMusicSelection")).Cast<was.mediarouter.SMovieItem>().Select(m => m.Name).ToArray();
			// With no track selected, the selection takes every track in the folder and its
			// subfolders, encore included.
			string[] all = names();
			Assert.Equal(new[] { "encore", "one", "three", "two" }, all.OrderBy(n => n));
			SelectTracks("three");
			// A single selected track yields that track and every track after it in list order.
			Assert.Equal(Tracks.Items.Cast<ListViewItem>().SkipWhile(i => i.Text != "three").Select(i => i.Text), names());
			SelectTracks("one", "two");
			// Several selected tracks yield just those tracks.
			Assert.Equal(new[] { "one", "two" }, names().OrderBy(n => n));
		}

		[Fact]
		public void ITunesSearchesFindByArtistAlbumAndPlaylist()
		{
			iTunesWrapper it = new iTunesWrapper();
			Assert.Equal(new object[] { "ABBA", "The Beatles", "Cream" }, it.getAllArtists().Cast<object>());
			ArrayList albums = new ArrayList();
			iTunesWrapper.SSelectionSummary ss = new iTunesWrapper.SSelectionSummary();
			// getAlbumsByArtist appends to the ref list and adds to the summary. Two calls
			// therefore leave both artists' albums and a two-track total.
			it.getAlbumsByArtist("ABBA", ref albums, ref ss);
			it.getAlbumsByArtist("Cream", ref albums, ref ss);
			Assert.Equal(new object[] { "Gold", "Wheels of Fire" }, albums.Cast<object>());
			Assert.Equal(2, ss.NumberOfTracks);
			// The library tracks were written with the same length, so the total size is twice one
			// file's size.
			Assert.Equal(new FileInfo(Path.Combine(_library, "ABBA", "Gold", "SOS.wav")).Length * 2, (long)ss.SizeOfSelection);
			// Artist matching ignores case, and null matches every track, four in all.
			Assert.Equal(2, it.getContentByArtist("the beatles").Count);
			Assert.Equal(4, it.getContentByArtist(null).Count);
			// getContentByAlbum returns a Queue whose entries carry each track's full path.
			was.pspf.video.s_mhltData sos = (was.pspf.video.s_mhltData)it.getContentByAlbum("Gold").Peek();
			Assert.Equal(Path.Combine(_library, "ABBA", "Gold", "SOS.wav"), sos.path);
			Assert.Equal(2, it.getPlaylistContent("Road").Count);
			// An unknown playlist yields null, while an unknown album's summary reports zero
			// tracks.
			Assert.Null(it.getPlaylistContent("Nowhere"));
			Assert.Equal(0, it.getAlbumSelectionSummary("Nowhere").NumberOfTracks);

			Write(Path.Combine(_library, "Queen", "Jazz", "Bicycle Race.m4p"), new byte[4]);
			// The .m4p file, read through a wrapper created after it was written, is flagged as
			// protected.
			Assert.True(((was.pspf.video.s_mhltData)new iTunesWrapper().getContentByAlbum("Jazz").Peek()).trackProtection);
		}
	}
}
