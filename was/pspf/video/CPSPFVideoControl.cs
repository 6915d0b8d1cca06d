/*
 * Keeps a list of the MP4 files in the card's video folder and a queue of sources waiting to be
 * transcoded. The file picker, DVD and iTunes buttons feed source and title pairs into addVideos,
 * which charges the demo quota and starts convertNext when nothing is running. Each conversion
 * ends on another thread in converter_OnTranscodeProcessExited, which hands off to conversionDone
 * on the panel's thread; that records the title and calls convertNext again, so the queue drains
 * one video at a time and the list is refreshed once it is empty. pspPath must be set first, since
 * it fixes the video folder and loads the titles.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using was.customcontrols;
using was.mediarouter;
using was.pspf.ffmpegwrap;
using was.pspf.registry;
using was.qtwrapper;
using was.utilities;

namespace was.pspf.video
{
	/// <summary>
	/// Lists, adds, plays, renames and deletes the videos on the PSP. Each added video is transcoded
	/// by CFFMPEGWrap into MP_ROOT\100MNV01 under an unused M4V name, one after another, with its
	/// thumbnail beside it and its title kept by CVideoNaming.
	/// </summary>
	public class CPSPFVideoControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Copies a new demo install may make; written to the registry only when no vd_cnt value
		/// exists yet.
		/// </summary>
		private static int VIDEO_COPY_DEMO_LIMIT = 10;
		/// <summary>
		/// vd_cnt holds the quota plus this offset: the first run stores 10 + 23 = 33, and reading
		/// 33 back gives a quota of 10.
		/// </summary>
		private static int REG_OFFSET = 23;
		/// <summary>
		/// Demo copies left; lowered when videos are queued, not when they finish, so a failed or
		/// cancelled conversion still uses one.
		/// </summary>
		private int _currentCopyQuota;
		private bool _isDemo;
		private bool _initiated;
		private string _pspPath;
		/// <summary>
		/// MP_ROOT\100MNV01 on the card; null while no PSP is connected, which makes listVideos
		/// show nothing.
		/// </summary>
		private string _videoRoot;
		private CVideoNaming _naming = new CVideoNaming();
		/// <summary>
		/// The conversion in progress, replaced for each queued source and set to null when the
		/// queue has drained.
		/// </summary>
		private CFFMPEGWrap _converter;
		/// <summary>
		/// Pending conversions: string[] {source, title}.
		/// </summary>
		private Queue _toConvert = new Queue();
		/// <summary>
		/// Progress across every batch queued since the queue was last empty: adding 2 videos while
		/// 1 of 3 runs turns the count into 1 of 5. Both go back to 0 when convertNext finds the
		/// queue empty.
		/// </summary>
		private int _convertNumber, _convertTotal;
		/// <summary>
		/// Title of the running conversion, recorded by conversionDone; one field is enough because
		/// conversions run one at a time.
		/// </summary>
		private string _convertTitle;
		/// <summary>
		/// Null unless initiateVideoControl found QuickTime; every playing handler checks it first.
		/// </summary>
		private IMediaRouter mediaplayer;
		private iTunesWrapper _iTunes;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Label labelDemoStatus;
		private System.Windows.Forms.ListView listViewVideos;
		private System.Windows.Forms.ColumnHeader columnHeaderTitle;
		private System.Windows.Forms.ColumnHeader columnHeaderSize;
		private System.Windows.Forms.CheckedListBox checkedListBoxiTunes;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.Button buttonAddVideo;
		private System.Windows.Forms.Button buttonImportDVD;
		private System.Windows.Forms.Button buttoniTunes;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonPlay;
		private System.Windows.Forms.Button buttonNext;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ProgressBar progressBarConvert;
		private System.Windows.Forms.Label labelStatus;
		private CmovableProgressbar cmovableProgressbar1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;

		public CPSPFVideoControl()
		{
			InitializeComponent();
			cmovableProgressbar1.OnSliderPositionMovedEvent += new SliderPositionMoved(cmovableProgressbar1_OnSliderPositionMovedEvent);
		}

		/// <summary>
		/// Runs once: reads the demo quota and sets up playing through QuickTime.
		/// </summary>
		public void initiateVideoControl(bool demo)
		{
			// Repeated calls return here, so the registry read and the player setup happen once
			// per panel.
			if(_initiated) return;
			_initiated = true;
			_isDemo = demo;
			if(_isDemo)
			{
				if(CRegEntry.readKeyValue("vd_cnt") == null)
					CRegEntry.setKeyValue("vd_cnt", VIDEO_COPY_DEMO_LIMIT + REG_OFFSET);
				_currentCopyQuota = (int)CRegEntry.readKeyValue("vd_cnt") - REG_OFFSET;
				labelDemoStatus.Visible = true;
				updateDemoStatus();
			}
			CQTWrapper qtplayer = null;
			// The QuickTime wrapper's constructor may throw; that is logged and treated like
			// QuickTime not being installed.
			try
			{
				qtplayer = new CQTWrapper();
			}
			catch(Exception ex)
			{
				Console.WriteLine(ex.ToString());
			}
			if(qtplayer != null && qtplayer.QTInstalled)
			{
				mediaplayer = qtplayer;
				mediaplayer.OnTimeProgressEvent += new TimeProgressedEventHandler(mediaplayer_OnTimeProgressEvent);
			}
			// Play, Next and the position slider are shown only when a player exists.
			buttonPlay.Visible = buttonNext.Visible = cmovableProgressbar1.Visible = mediaplayer != null;
		}

		public string pspPath
		{
			set
			{
				// A path that does not exist is ignored and the panel stays as it was.
				if(!Directory.Exists(value)) return;
				_pspPath = value;
				_videoRoot = _pspPath + @"\MP_ROOT\100MNV01";
				Directory.CreateDirectory(_videoRoot);
				_naming.pspPath = _pspPath;
				// Titles are loaded before listVideos, which looks each file up in them.
				_naming.readXREF();
				panelControls.Enabled = true;
				listVideos();
			}
		}

		/// <summary>
		/// Only the list and controls are reset; a running conversion goes on, and convertNext ends
		/// the run when it next sees no PSP path.
		/// </summary>
		public void pspDisconnected()
		{
			listViewVideos.Items.Clear();
			panelControls.Enabled = false;
			_pspPath = null;
			_videoRoot = null;
		}

		/// <summary>
		/// Stops playing and any running conversion.
		/// </summary>
		public void closedown()
		{
			buttonCancel_Click(this, EventArgs.Empty);
			if(mediaplayer != null) mediaplayer.Close();
		}

		private void listVideos()
		{
			listViewVideos.Items.Clear();
			if(_videoRoot == null || !Directory.Exists(_videoRoot)) return;
			string[] files = Directory.GetFiles(_videoRoot, "*.MP4");
			// Sorting by name lists M4V00001.MP4 before M4V00002.MP4.
			Array.Sort(files);
			foreach(string f in files)
			{
				// The path is built the same way unusedName builds destinations, and the same
				// string goes into Tag for playing, renaming and deleting.
				string path = _videoRoot + "\\" + Path.GetFileName(f);
				string title = _naming.getMovieTitle(path);
				// A file with no stored title is shown under its file name, such as M4V00003.
				if(title == "") title = Path.GetFileNameWithoutExtension(f);
				ListViewItem item = new ListViewItem(new string[] {title, Utilities.formatFileSize((ulong)new FileInfo(f).Length)});
				item.Tag = path;
				listViewVideos.Items.Add(item);
			}
		}

		private void updateDemoStatus()
		{
			labelDemoStatus.Text = "DEMO : " + _currentCopyQuota + " video copies remaining.";
		}

		#region Adding videos
		/// <summary>
		/// Queues the sources for conversion; in demo mode a batch larger than the quota left is
		/// refused whole.
		/// </summary>
		private void addVideos(ICollection sources)
		{
			// Nothing is queued or charged without a PSP or for an empty batch.
			if(_pspPath == null || sources.Count == 0) return;
			if(_isDemo)
			{
				// With 3 copies left a batch of 4 is refused entirely and nothing is queued; a
				// batch of 3 is taken and leaves 0.
				if(sources.Count > _currentCopyQuota)
				{
					CDemoForm cdf = new CDemoForm();
					cdf.StartPosition = FormStartPosition.CenterParent;
					cdf.ShowDialog();
					return;
				}
				_currentCopyQuota -= sources.Count;
				CRegEntry.setKeyValue("vd_cnt", _currentCopyQuota + REG_OFFSET);
				updateDemoStatus();
			}
			foreach(string[] source in sources) _toConvert.Enqueue(source);
			_convertTotal += sources.Count;
			// A conversion starts here only when none is running; otherwise the items wait until
			// conversionDone calls convertNext.
			if(_converter == null || !_converter.ConversionRunning) convertNext();
		}

		private string unusedName()
		{
			// Tries M4V00001.MP4, M4V00002.MP4 and so on and returns the first missing name, so a
			// number freed by a delete is used again.
			for(int i = 1; ; i++)
			{
				string name = _videoRoot + "\\M4V" + i.ToString("00000") + ".MP4";
				if(!File.Exists(name)) return name;
			}
		}

		private void convertNext()
		{
			// An empty queue ends the run; a lost PSP path ends it too, leaving any queued items
			// in the queue.
			if(_toConvert.Count == 0 || _pspPath == null)
			{
				_convertNumber = _convertTotal = 0;
				_converter = null;
				buttonCancel.Visible = progressBarConvert.Visible = false;
				listVideos();
				return;
			}
			string[] next = (string[])_toConvert.Dequeue();
			_convertNumber++;
			labelStatus.Text = "Converting video " + _convertNumber + " of " + _convertTotal;
			// Maximum is set before Value because a Value above Maximum throws.
			progressBarConvert.Maximum = _convertTotal;
			progressBarConvert.Value = _convertNumber;
			buttonCancel.Visible = progressBarConvert.Visible = true;
			_converter = new CFFMPEGWrap();
			_converter.source = next[0];
			_converter.destination = unusedName();
			_converter.Title = _convertTitle = next[1];
			_converter.format = EVideoFormat.MPEG4;
			_converter.ratio = EVideoRatio.ASPECT_320X240;
			_converter.bitrate = 768;
			_converter.OnTranscodeProcessExited += new TranscodeExitedHandler(converter_OnTranscodeProcessExited);
			// A source whose conversion does not start is reported and the next one is tried at
			// once through a nested call.
			if(!_converter.convert())
			{
				labelStatus.Text = "Cannot convert " + Path.GetFileName(next[0]) + ".";
				convertNext();
			}
		}

		/// <summary>
		/// Raised on the conversion thread: the thumbnail is made there too, then the result is
		/// taken over on the panel's thread.
		/// </summary>
		private void converter_OnTranscodeProcessExited(object sender, TranscodeExitHandlerArguments e)
		{
			CFFMPEGWrap converter = (CFFMPEGWrap)sender;
			// A run counts as good only if it was not cancelled, raised no exception and left a
			// non-empty file; any other output file is deleted so it never shows up in the list.
			bool ok = !e.cancelled && !e.exception && File.Exists(converter.destination) && new FileInfo(converter.destination).Length > 0;
			if(ok)
				converter.getThumbnail();
			else if(File.Exists(converter.destination))
				File.Delete(converter.destination);
			// BeginInvoke throws when the panel has no window handle, for example after it was
			// disposed; the result is then dropped.
			try
			{
				this.BeginInvoke(new ConversionDone(conversionDone), new object[] {converter, ok, e.cancelled});
			}
			catch(Exception) { }
		}

		private delegate void ConversionDone(CFFMPEGWrap converter, bool ok, bool cancelled);

		private void conversionDone(CFFMPEGWrap converter, bool ok, bool cancelled)
		{
			// Results from a converter that is no longer the current one are ignored, so only the
			// current conversion moves the queue on.
			if(converter != _converter) return;
			if(ok)
			{
				_naming.addXREF(converter.destination, _convertTitle);
				labelStatus.Text = "Converted video " + _convertNumber + " of " + _convertTotal + ".";
			}
			else if(cancelled)
			{
				// A cancel drops the rest of the queue as well; convertNext then finds it empty
				// and ends the run.
				_toConvert.Clear();
				labelStatus.Text = "Conversion cancelled.";
			}
			else
				labelStatus.Text = "Could not convert " + Path.GetFileName(converter._source) + ".";
			convertNext();
		}

		private void buttonAddVideo_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog(this) != DialogResult.OK) return;
			ArrayList sources = new ArrayList();
			foreach(string f in openFileDialog1.FileNames)
				sources.Add(new string[] {f, Path.GetFileNameWithoutExtension(f)});
			addVideos(sources);
		}

		private void buttonImportDVD_Click(object sender, System.EventArgs e)
		{
			DVDDetails details = null;
			if(new CDVDImportDetails().getDVD(ref details) != DVDFindStatusCode.DVD_FOUND)
			{
				MessageBox.Show("No DVD was found. Insert a video DVD and try again.", "No DVD", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			ArrayList sources = new ArrayList();
			foreach(string vob in details.VOBEntries)
				sources.Add(new string[] {vob, details.Title});
			addVideos(sources);
		}

		/// <summary>
		/// The first click lists the iTunes videos; with some checked, a click converts them.
		/// </summary>
		private void buttoniTunes_Click(object sender, System.EventArgs e)
		{
			// A second click with ticked items queues them and hides the list; a click with
			// nothing ticked lists the videos again.
			if(checkedListBoxiTunes.Visible && checkedListBoxiTunes.CheckedItems.Count > 0)
			{
				ArrayList sources = new ArrayList();
				foreach(ITunesVideo v in checkedListBoxiTunes.CheckedItems)
					sources.Add(new string[] {v.Path, v.Title});
				checkedListBoxiTunes.Visible = false;
				addVideos(sources);
				return;
			}
			// The wrapper is created on first use and kept for later clicks.
			if(_iTunes == null) _iTunes = new iTunesWrapper();
			if(!_iTunes.IsiTunesInstalled)
			{
				labelStatus.Text = "Cannot find iTunes on this computer.";
				return;
			}
			checkedListBoxiTunes.Items.Clear();
			foreach(s_mhltData track in _iTunes.getContentByArtist(null))
			{
				// Only iTunes tracks flagged as video are offered.
				if(track.IsVideo) checkedListBoxiTunes.Items.Add(new ITunesVideo(track.track_name, track.path));
			}
			checkedListBoxiTunes.Visible = true;
			checkedListBoxiTunes.BringToFront();
			labelStatus.Text = "Tick the iTunes videos to add, then press iTunes again.";
		}

		private class ITunesVideo
		{
			public string Title, Path;
			public ITunesVideo(string title, string path) { Title = title; Path = path; }
			/// <summary>
			/// The checked list box shows ToString, so rows read as titles while Path travels with
			/// them.
			/// </summary>
			public override string ToString() { return Title; }
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Clearing before stopping leaves convertNext nothing to start afterwards.
			_toConvert.Clear();
			if(_converter != null) _converter.stop();
		}
		#endregion

		#region Playing, renaming, deleting
		private void buttonPlay_Click(object sender, System.EventArgs e)
		{
			if(mediaplayer == null) return;
			// Play/Pause toggles: a playing video is paused, a paused one resumes, and only
			// otherwise is a new playlist built.
			if(mediaplayer.IsPlaying())
			{
				mediaplayer.Pause();
				return;
			}
			if(mediaplayer.IsPaused())
			{
				mediaplayer.Play();
				return;
			}
			Queue q = new Queue();
			// The selected rows are played, or every row when none is selected.
			foreach(ListViewItem item in (listViewVideos.SelectedItems.Count > 0 ? (IList)listViewVideos.SelectedItems : listViewVideos.Items))
				q.Enqueue(new SMovieItem("", item.Text, (string)item.Tag));
			if(q.Count == 0) return;
			mediaplayer.setPlayList(ref q);
			mediaplayer.showWrapper();
			mediaplayer.SkipNext();
		}

		private void buttonNext_Click(object sender, System.EventArgs e)
		{
			if(mediaplayer != null) mediaplayer.SkipNext();
		}

		private void cmovableProgressbar1_OnSliderPositionMovedEvent(object sender, SliderPositionMovedEventArgs spmea)
		{
			// Moving the slider seeks within the video being played.
			if(mediaplayer != null) mediaplayer.setTrackTime(spmea.Position);
		}

		private void mediaplayer_OnTimeProgressEvent(object sender, int newTime, int totalTime, SMovieItem mi)
		{
			cmovableProgressbar1.MaximumPosition = totalTime;
			cmovableProgressbar1.CurrentPosition = newTime;
			cmovableProgressbar1.CenterString = mi == null ? "" : mi.Name;
		}

		private void listViewVideos_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// e.Label is null when the edit is cancelled; blank names are ignored as well and keep
			// the old title.
			if(e.Label == null || e.Label.Trim() == "") return;
			// The title is stored trimmed under the file path kept in Tag.
			_naming.addXREF((string)listViewVideos.Items[e.Item].Tag, e.Label.Trim());
		}

		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in listViewVideos.SelectedItems)
			{
				string path = (string)item.Tag;
				// A file that is playing or paused is stopped and its player hidden before it is
				// deleted.
				if(mediaplayer != null && (mediaplayer.IsPlaying() || mediaplayer.IsPaused()) && mediaplayer.getCurrentlyPlayingPath() == path)
				{
					mediaplayer.ClearPlayList();
					mediaplayer.Stop();
					mediaplayer.hideWrapper();
				}
				File.Delete(path);
				// The thumbnail beside the video has the same name with THM in place of MP4.
				if(File.Exists(path.Replace("MP4", "THM"))) File.Delete(path.Replace("MP4", "THM"));
				_naming.removeXREF(path);
			}
			// The list is rebuilt only after the loop, since clearing it inside the loop would
			// change SelectedItems while it is being enumerated.
			listVideos();
		}
		#endregion

		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelDemoStatus = new System.Windows.Forms.Label();
			this.listViewVideos = new System.Windows.Forms.ListView();
			this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
			this.checkedListBoxiTunes = new System.Windows.Forms.CheckedListBox();
			this.panelControls = new System.Windows.Forms.Panel();
			this.buttonAddVideo = new System.Windows.Forms.Button();
			this.buttonImportDVD = new System.Windows.Forms.Button();
			this.buttoniTunes = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonPlay = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.progressBarConvert = new System.Windows.Forms.ProgressBar();
			this.labelStatus = new System.Windows.Forms.Label();
			this.cmovableProgressbar1 = new was.customcontrols.CmovableProgressbar();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.panelTop.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.Color.Gray;
			this.panelTop.Controls.Add(this.labelTitle);
			this.panelTop.Controls.Add(this.labelDemoStatus);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(696, 24);
			// 
			// labelTitle
			// 
			this.labelTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.Color.White;
			this.labelTitle.Location = new System.Drawing.Point(4, 5);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(300, 14);
			this.labelTitle.Text = "Add, Play and Delete Videos on your PSP.";
			// 
			// labelDemoStatus
			// 
			this.labelDemoStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelDemoStatus.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelDemoStatus.ForeColor = System.Drawing.Color.White;
			this.labelDemoStatus.Location = new System.Drawing.Point(320, 4);
			this.labelDemoStatus.Name = "labelDemoStatus";
			this.labelDemoStatus.Size = new System.Drawing.Size(372, 16);
			this.labelDemoStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelDemoStatus.Visible = false;
			// 
			// listViewVideos
			// 
			this.listViewVideos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.columnHeaderTitle, this.columnHeaderSize});
			this.listViewVideos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewVideos.FullRowSelect = true;
			this.listViewVideos.LabelEdit = true;
			this.listViewVideos.Name = "listViewVideos";
			this.listViewVideos.View = System.Windows.Forms.View.Details;
			this.listViewVideos.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewVideos_AfterLabelEdit);
			this.columnHeaderTitle.Text = "Title";
			this.columnHeaderTitle.Width = 480;
			this.columnHeaderSize.Text = "Size";
			this.columnHeaderSize.Width = 120;
			// 
			// checkedListBoxiTunes
			// 
			this.checkedListBoxiTunes.CheckOnClick = true;
			this.checkedListBoxiTunes.Dock = System.Windows.Forms.DockStyle.Right;
			this.checkedListBoxiTunes.Name = "checkedListBoxiTunes";
			this.checkedListBoxiTunes.Size = new System.Drawing.Size(240, 300);
			this.checkedListBoxiTunes.Visible = false;
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.buttonAddVideo);
			this.panelControls.Controls.Add(this.buttonImportDVD);
			this.panelControls.Controls.Add(this.buttoniTunes);
			this.panelControls.Controls.Add(this.buttonDelete);
			this.panelControls.Controls.Add(this.buttonPlay);
			this.panelControls.Controls.Add(this.buttonNext);
			this.panelControls.Controls.Add(this.buttonCancel);
			this.panelControls.Controls.Add(this.progressBarConvert);
			this.panelControls.Controls.Add(this.labelStatus);
			this.panelControls.Controls.Add(this.cmovableProgressbar1);
			this.panelControls.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelControls.Enabled = false;
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(696, 80);
			this.buttonAddVideo.Location = new System.Drawing.Point(4, 4);
			this.buttonAddVideo.Size = new System.Drawing.Size(84, 24);
			this.buttonAddVideo.Text = "Add Video";
			this.buttonAddVideo.Click += new System.EventHandler(this.buttonAddVideo_Click);
			this.buttonImportDVD.Location = new System.Drawing.Point(92, 4);
			this.buttonImportDVD.Size = new System.Drawing.Size(84, 24);
			this.buttonImportDVD.Text = "Import DVD";
			this.buttonImportDVD.Click += new System.EventHandler(this.buttonImportDVD_Click);
			this.buttoniTunes.Location = new System.Drawing.Point(180, 4);
			this.buttoniTunes.Size = new System.Drawing.Size(84, 24);
			this.buttoniTunes.Text = "iTunes";
			this.buttoniTunes.Click += new System.EventHandler(this.buttoniTunes_Click);
			this.buttonDelete.Location = new System.Drawing.Point(268, 4);
			this.buttonDelete.Size = new System.Drawing.Size(84, 24);
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			this.buttonPlay.Location = new System.Drawing.Point(356, 4);
			this.buttonPlay.Size = new System.Drawing.Size(84, 24);
			this.buttonPlay.Text = "Play / Pause";
			this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
			this.buttonNext.Location = new System.Drawing.Point(444, 4);
			this.buttonNext.Size = new System.Drawing.Size(84, 24);
			this.buttonNext.Text = "Next";
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			this.buttonCancel.Location = new System.Drawing.Point(532, 4);
			this.buttonCancel.Size = new System.Drawing.Size(84, 24);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.Visible = false;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.cmovableProgressbar1.Location = new System.Drawing.Point(4, 34);
			this.cmovableProgressbar1.Size = new System.Drawing.Size(372, 16);
			this.cmovableProgressbar1.WithHandle = true;
			this.cmovableProgressbar1.WithText = true;
			this.cmovableProgressbar1.TextIsTime = true;
			this.progressBarConvert.Location = new System.Drawing.Point(384, 34);
			this.progressBarConvert.Size = new System.Drawing.Size(232, 16);
			this.progressBarConvert.Visible = false;
			this.labelStatus.Location = new System.Drawing.Point(4, 56);
			this.labelStatus.Size = new System.Drawing.Size(688, 16);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Video Files|*.avi;*.mpg;*.mpeg;*.mov;*.mp4;*.m4v;*.wmv;*.vob|All Files|*.*";
			this.openFileDialog1.Multiselect = true;
			this.openFileDialog1.Title = "Select videos to add...";
			// 
			// CPSPFVideoControl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.listViewVideos);
			this.Controls.Add(this.checkedListBoxiTunes);
			this.Controls.Add(this.panelControls);
			this.Controls.Add(this.panelTop);
			this.Name = "CPSPFVideoControl";
			this.Size = new System.Drawing.Size(696, 416);
			this.panelTop.ResumeLayout(false);
			this.panelControls.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
