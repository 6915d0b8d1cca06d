/*
 * Tests the video panel against a fresh empty card folder, with the panel hosted in a window.
 * Connect starts the panel and then points it at that card. Some tests convert real clips made by
 * ffmpeg and check the output with ffprobe, so both programs must be startable by name. Conversion
 * runs in the background, and tests poll until the cancel button hides.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using was.customcontrols;
using was.pspf.ffmpegwrap;
using was.pspf.registry;
using was.pspf.video;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own card folder, panel and
	/// window.
	/// </summary>
	public class VideoPanelTests : IDisposable
	{
		private readonly string _card = Make();
		private readonly CPSPFVideoControl _video = new CPSPFVideoControl();
		private readonly Form _window;

		public VideoPanelTests()
		{
			_window = Host(_video);
		}

		public void Dispose()
		{
			_video.closedown();
			// The array is copied first because closing a form removes it from
			// Application.OpenForms while the loop runs.
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				f.Close();
			// Clears the library folder set by the iTunes test, so later tests in the same process
			// do not see it.
			Environment.SetEnvironmentVariable("PSPF_ITUNES_LIBRARY", null);
		}

		/// <summary>A short test picture with a tone, made by ffmpeg.</summary>
		private static string Movie(string path, int seconds = 2)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			// The source is 160x120 at 10 frames per second with a sine tone; -shortest ends at
			// the shorter stream. Because of this, a 320x240 result proves the conversion rescaled
			// the picture.
			Run("ffmpeg", "-v error -y -f lavfi -i testsrc=duration=" + seconds + ":size=160x120:rate=10 -f lavfi -i sine=duration=" + seconds + " -shortest \"" + path + "\"");
			return path;
		}

		private static string Run(string program, string args)
		{
			ProcessStartInfo psi = new ProcessStartInfo(program, args) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process p = Process.Start(psi))
			{
				// Standard output is read to the end before WaitForExit, so a full pipe cannot
				// stall the child while the test waits.
				string output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return output.Trim();
			}
		}

		private void Connect(bool demo = false)
		{
			_video.initiateVideoControl(demo);
			_video.pspPath = _card;
		}

		private ListView List { get { return Get<ListView>(_video, "listViewVideos"); } }
		private Label Status { get { return Get<Label>(_video, "labelStatus"); } }
		/// <summary>
		/// With no name this gives the folder itself, so Directory.GetFiles(Videos()) lists every
		/// video file on the card.
		/// </summary>
		private string Videos(string name = "") { return Path.Combine(_card, "MP_ROOT", "100MNV01", name); }

		private void Add(params string[] files)
		{
			using (Answer.With(Answer.Files(files)))
				Click(_video, "buttonAddVideo_Click");
		}

		/// <summary>
		/// Conversion counts as finished once the panel hides its cancel button.
		/// </summary>
		private bool Done() { return !Get<Button>(_video, "buttonCancel").Visible; }

		[Fact]
		public void VideosAreListedWithTheirTitles()
		{
			// The first file of 2048 bytes is listed as "2 KB" under its stored title. The second,
			// of 10 bytes, has no title and is listed by its file name without extension.
			Write(Videos("M4V00001.MP4"), new byte[2048]);
			Write(Videos("M4V00002.MP4"), new byte[10]);
			CVideoNaming naming = new CVideoNaming();
			naming.pspPath = _card;
			naming.addXREF(_card + @"\MP_ROOT\100MNV01\M4V00001.MP4", "Holiday");
			Connect();
			Assert.Equal(new[] { "Holiday 2 KB", "M4V00002 10 bytes" }, List.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
		}

		[Fact]
		public void AddedVideoIsConvertedForTheDeviceWithThumbnailAndTitle()
		{
			Connect();
			// Because M4V00001 already exists, the converted clip is expected as the next number,
			// M4V00002, with a matching THM thumbnail.
			Write(Videos("M4V00001.MP4"), new byte[10]);
			Add(Movie(Path.Combine(Make(), "Beach Day.avi")));
			Assert.Equal("Converting video 1 of 1", Status.Text);
			// Each WaitFor gives up after ten seconds, so the two calls allow up to twenty seconds
			// for the conversion.
			Assert.True(WaitFor(Done) || WaitFor(Done));
			Assert.Equal("Converted video 1 of 1.", Status.Text);
			string mp4 = Videos("M4V00002.MP4");
			Assert.Equal("mpeg4,320,240", Run("ffprobe", "-v error -select_streams v:0 -show_entries stream=codec_name,width,height -of csv=p=0 \"" + mp4 + "\""));
			Assert.Equal("MSNV", Run("ffprobe", "-v error -show_entries format_tags=major_brand -of csv=p=0 \"" + mp4 + "\""));
			Assert.True(File.Exists(Videos("M4V00002.THM")));
			Assert.Contains(List.Items.Cast<ListViewItem>(), i => i.Text == "Beach Day");
			// The converted file must survive the panel's closedown.
			_video.closedown();
			Assert.True(File.Exists(mp4));

			// A copy in another folder with a lower-case extension shows that getThumbnail places
			// clip.THM beside its file. The unchanged length shows the video itself is not
			// rewritten.
			string lower = Path.Combine(Make(), "clip.mp4");
			File.Copy(mp4, lower);
			CFFMPEGWrap thumbnail = new CFFMPEGWrap();
			thumbnail.source = thumbnail.destination = lower;
			Assert.Equal(Path.Combine(Path.GetDirectoryName(lower), "clip.THM"), thumbnail.getThumbnail());
			Assert.Equal(new FileInfo(mp4).Length, new FileInfo(lower).Length);
		}

		[Fact]
		public void WmvAndFailedSourcesAreReportedAndLeaveNoFile()
		{
			Connect();
			// A .wmv source is refused at once with a status message. The 100 zero bytes named
			// .avi fail only inside the background conversion.
			Add(Write(Path.Combine(Make(), "clip.wmv"), new byte[100]));
			Assert.Equal("Cannot convert clip.wmv.", Status.Text);
			Add(Write(Path.Combine(Make(), "broken.avi"), new byte[100]));
			Assert.True(WaitFor(Done));
			Assert.Equal("Could not convert broken.avi.", Status.Text);
			// Neither failure may leave a partial file on the card.
			Assert.Empty(Directory.GetFiles(Videos()));
		}

		[Fact]
		public void CancelStopsTheConversion()
		{
			Connect();
			// A 60-second clip keeps the conversion running long enough for the cancel click to
			// arrive mid-way.
			Add(Movie(Path.Combine(Make(), "long.avi"), 60));
			Click(_video, "buttonCancel_Click");
			Assert.True(WaitFor(Done));
			Assert.Equal("Conversion cancelled.", Status.Text);
			Assert.Empty(Directory.GetFiles(Videos()));
		}

		[Fact]
		public void ITunesVideosAreChosenAndConverted()
		{
			string library = Make();
			// The wave file sits in the same folder, yet only the .m4v is expected to be offered.
			Movie(Path.Combine(library, "Pixar", "Shorts", "Birds.m4v"));
			Wav(Path.Combine(library, "Pixar", "Shorts", "Theme.wav"), 10);
			Environment.SetEnvironmentVariable("PSPF_ITUNES_LIBRARY", library);
			Connect();
			// The first click fills the checked list. After Birds is checked, the same button
			// starts its conversion.
			Click(_video, "buttoniTunes_Click");
			CheckedListBox videos = Get<CheckedListBox>(_video, "checkedListBoxiTunes");
			Assert.Equal(new[] { "Birds" }, videos.Items.Cast<object>().Select(o => o.ToString()));
			videos.SetItemChecked(0, true);
			Click(_video, "buttoniTunes_Click");
			Assert.True(WaitFor(Done) || WaitFor(Done));
			Assert.Contains(List.Items.Cast<ListViewItem>(), i => i.Text == "Birds");
		}

		[Fact]
		public void VideosArePlayedRenamedAndDeleted()
		{
			Connect();
			Add(Movie(Path.Combine(Make(), "Clip.avi")));
			Assert.True(WaitFor(Done) || WaitFor(Done));
			ListViewItem clip = List.Items.Cast<ListViewItem>().Single();
			clip.Selected = true;
			Click(_video, "buttonPlay_Click");
			was.mediarouter.IMediaRouter player = Get<was.mediarouter.IMediaRouter>(_video, "mediaplayer");
			Assert.True(player.IsPlaying());
			Click(_video, "buttonPlay_Click");
			Assert.True(player.IsPaused());
			// A manual slider move, here to position 500, resumes playback while paused.
			Call(_video, "cmovableProgressbar1_OnSliderPositionMovedEvent", null, new SliderPositionMovedEventArgs { Position = 500, manualMoved = true });
			Assert.True(player.IsPlaying());
			Click(_video, "buttonPlay_Click");
			Assert.True(player.IsPaused());

			// The rename is stored in the card's title cross-reference, and a separate
			// CVideoNaming reads it back.
			Call(_video, "listViewVideos_AfterLabelEdit", List, new LabelEditEventArgs(clip.Index, "My Clip"));
			CVideoNaming naming = new CVideoNaming();
			naming.pspPath = _card;
			naming.readXREF();
			Assert.Equal("My Clip", naming.getMovieTitle(_card + @"\MP_ROOT\100MNV01\M4V00001.MP4"));

			// Deleting while playing must stop playback and remove both the video and its
			// thumbnail. It must also drop the title, so the lookup returns an empty string.
			Click(_video, "buttonPlay_Click");
			Click(_video, "buttonDelete_Click");
			Assert.False(player.IsPlaying());
			Assert.Empty(Directory.GetFiles(Videos()));
			naming.readXREF();
			Assert.Equal("", naming.getMovieTitle(_card + @"\MP_ROOT\100MNV01\M4V00001.MP4"));
		}

		[Fact]
		public void DemoQuotaRefusesALargeBatch()
		{
			// The count is stored before Connect(true), so the demo panel sees it when it starts.
			// The two-file batch is then refused with the demo message: nothing reaches the card
			// and the count stays as stored.
			CRegEntry.setKeyValue("vd_cnt", 1 + 23);
			Connect(true);
			string dir = Make();
			using (Answer a = Answer.With(Answer.Files(Write(Path.Combine(dir, "a.avi"), new byte[1]), Write(Path.Combine(dir, "b.avi"), new byte[1])), Answer.Click("OK")))
			{
				Click(_video, "buttonAddVideo_Click");
				Assert.StartsWith("PSP Feeder Demo", a.Seen.Last());
			}
			Assert.Empty(Directory.GetFiles(Videos()));
			Assert.Equal(1 + 23, CRegEntry.readKeyValue("vd_cnt"));
		}

		[Fact]
		public void ImportWithoutADvdSaysSo()
		{
			Connect();
			using (Answer a = Answer.With(Answer.Click("OK")))
			{
				Click(_video, "buttonImportDVD_Click");
				Assert.StartsWith("No DVD", a.Seen.Single());
			}
			// Disconnecting empties the video list.
			_video.pspDisconnected();
			Assert.Empty(List.Items);
		}
	}
}
