/*
 * Manages music on a mounted device: it lists, plays, renames, deletes and copies audio files in
 * two music folders, and copies tracks from the library behind iTunesWrapper. Setting pspPath
 * creates the device folders and builds the folder tree. initiateMusicControl is then called once
 * to load the demo quota and start the media player. Copies run on background threads through
 * CopyThread, and their callbacks come back to the UI thread through Invoke. Those callbacks
 * mostly raise flags (_musicUpdated, _needGUIUpdate) that two timers apply later. In demo mode a
 * copy quota is kept in memory, stored through CRegEntry under "mc_cnt", and charged for a whole
 * batch before the batch starts.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using was.qtwrapper;
using was.pspf.video;
using was.pspf.registry;
using was.mediarouter;
using was.customcontrols;
using System.IO;
using was.utilities;
using System.Diagnostics;
using System.Threading;
using System.Collections;

namespace was.pspf.music {
	public class PSPFMusicControl : System.Windows.Forms.UserControl {
		/// <summary>
		/// Number of track copies a demo install starts with. It is written only when the "mc_cnt"
		/// key is absent, so later runs continue from the stored count.
		/// </summary>
		static int MUSIC_COPY_DEMO_LIMIT = 50;
		/// <summary>
		/// Added to the quota before it is stored and subtracted when it is read back. With the
		/// limit of 50 the first stored value is 88, and a stored value of 60 means 22 copies are
		/// left.
		/// </summary>
		static int REG_OFFSET = 38;
		/// <summary>
		/// In-memory count of remaining demo copies. A whole batch is subtracted before it starts,
		/// and the result is clamped at 0. The drag-move cleanup adds one back for each source it
		/// deletes.
		/// </summary>
		private int _currentCopyQuota = 0;

		private string _pspPath;
		/// <summary>
		/// Write-only. A path that does not exist is silently ignored and the previous root stays.
		/// Otherwise the PSP subfolder is created, setMusicPaths fills the music paths and sets
		/// _pspMusicRoot, and only then is the tree built, because initiatePSPMusicLists returns
		/// early while _pspMusicRoot is null.
		/// </summary>
		public string pspPath {
			set {
				if(Directory.Exists(value)) {
					_pspPath = value;
					if(!Directory.Exists(value+"\\PSP")) {
						Directory.CreateDirectory(value+"\\PSP");
					}
					setMusicPaths(_pspPath);
					initiatePSPMusicLists();
				}
			}
		}
		/// <summary>
		/// The "PSP\MUSIC" folder under the device root, used as the root tree node's Tag and as
		/// the default copy destination. It is null before a valid pspPath and after
		/// pspDisconnected, and that null state blocks the tree-building methods.
		/// </summary>
		private string _pspMusicRoot;
		private iTunesWrapper _iTunes = null;
		/// <summary>
		/// Copy job for library tracks. A nonzero tracksToCopy turns the Copy Selection button into
		/// a cancel button.
		/// </summary>
		private CopyThread _ct;
		/// <summary>
		/// Most recent copy job onto the device. A new job replaces it on every call to
		/// copyMusictoPSP, and its copiedSources decides which drag-move sources get deleted.
		/// </summary>
		private CopyThread _ctpsp;
		/// <summary>
		/// Set when a copy finishes or the library view is closed. timerMusicUpdateCheck_Tick
		/// clears it and rebuilds the tree on its next 5-second tick.
		/// </summary>
		private bool _musicUpdated = false;
		/// <summary>
		/// Display text of the item being renamed, captured before editing.
		/// listViewTracks_AfterLabelEdit replaces this text inside the file name.
		/// </summary>
		private string _preEditText = null;
		/// <summary>
		/// Raised by updateDemoCount from any thread and consumed by timerGeneralPurpose_Tick on
		/// the UI thread.
		/// </summary>
		private bool _needGUIUpdate = false;

		#region Create and Initialize all images.
		private qtwrapper.CQTWrapper			qtplayer	= null;
		/// <summary>
		/// Makes initiateMusicControl run only once per instance.
		/// </summary>
		private bool _controlInitiated = false;
		/// <summary>
		/// Stays null when the CQTWrapper player could not be created or set up. Every playback
		/// method checks it first.
		/// </summary>
		private mediarouter.IMediaRouter mediaplayer	= null;
		private bool _isDemo;
		/// <summary>
		/// Sources of an internal drag-move, deleted once the copy batch completes. Every drop
		/// clears it first, so only the latest drop's sources are kept.
		/// </summary>
		private System.Collections.ArrayList _pathsToDelete;
		/// <summary>
		/// Index 0 is "PSP\MUSIC" and index 1 is "MUSIC" under the device root. listFileContent
		/// compares a path against index 0 to decide whether to merge both folders into one
		/// listing.
		/// </summary>
		private System.Collections.ArrayList _pspMusicPaths;
		private Thread _copyThread = null;
		private Thread _copyThreadPSP = null;
		private System.Drawing.Bitmap play					= null;
		private System.Drawing.Bitmap play_hover			= null;
		private System.Drawing.Bitmap pause					= null;
		private System.Drawing.Bitmap pause_hover			= null;
		private System.Drawing.Bitmap next					= null;	
		private System.Drawing.Bitmap next_hover			= null;	
		private System.Drawing.Bitmap addfolder				= null;	
		private System.Drawing.Bitmap addfolder_hover		= null;	
		private System.Drawing.Bitmap addmusic				= null;	
		private System.Drawing.Bitmap addmusic_hover		= null;	
		private System.Drawing.Bitmap delete				= null;	
		private System.Drawing.Bitmap delete_hover			= null;	
		private System.Drawing.Bitmap createfolder			= null;	
		private System.Drawing.Bitmap createfolder_hover	= null;	
		private System.Drawing.Bitmap itunes				= null;	
		private System.Drawing.Bitmap itunes_hover			= null;
		private System.Drawing.Bitmap back					= null;
		private System.Drawing.Bitmap back_hover			= null;	
		#endregion

		#region Controls


		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Panel panelPlayControls;
		private System.Windows.Forms.Panel panelFolders;
		private System.Windows.Forms.TreeView treeViewPSPMusicFolders;
		private System.Windows.Forms.ListView listViewTracks;
		private System.Windows.Forms.ColumnHeader columnHeaderTrack;
		private System.Windows.Forms.Timer timerMusicUpdateCheck;
		private System.Windows.Forms.ContextMenu contextMenuTrackList;
		private System.Windows.Forms.MenuItem menuItemPlay;
		private System.Windows.Forms.MenuItem menuItemRename;
		private System.Windows.Forms.MenuItem menuItemDelete;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.Panel panelCurrentlyPlaying;
		private System.Windows.Forms.Label labelCurrentlyPlaying;
		private System.Windows.Forms.Label labelPlayButton;
		private System.Windows.Forms.Label labelButtonNext;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItemCreateFolder;
		private System.Windows.Forms.Label labelAddMusic;
		private System.Windows.Forms.Label labelAddFolder;
		private System.Windows.Forms.Label labelDelete;
		private System.Windows.Forms.Panel panelCopyToPSPProgress;
		private System.Windows.Forms.Label labelCopyToPSPProgress;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ColumnHeader columnHeaderSize;
		private System.Windows.Forms.ImageList imageListTabs;
		private System.Windows.Forms.Label labelCreateFolder;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Panel panelMusicOnPSP;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel paneliTunes;
		private System.Windows.Forms.Panel paneliTunesControls;
		private System.Windows.Forms.Panel panelSources;
		private System.Windows.Forms.ListView listViewSource;
		private System.Windows.Forms.Label labelSources;
		private System.Windows.Forms.ColumnHeader columnSource;
		private System.Windows.Forms.Panel panelAlbums;
		private System.Windows.Forms.ListBox listBoxAlbums;
		private System.Windows.Forms.Label labelAlbums;
		private System.Windows.Forms.Panel panelArtists;
		private System.Windows.Forms.ListBox listBoxArtists;
		private System.Windows.Forms.Label labelArtists;
		private System.Windows.Forms.Label labeliTunes;
		private System.Windows.Forms.Panel panelNoniTunesControls;
		private System.Windows.Forms.Label labelBackToPSP;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label labelDemoStatus;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Panel panelNoiTunes;
		private System.Windows.Forms.PictureBox pictureBoxiTunes;
		private LinkLabel linkLabeliTunes;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelCopyfromiTunes;
		private System.Windows.Forms.Label labelStartingiTunes;
		private System.Windows.Forms.Label labelSelectionSummarySize;
		private System.Windows.Forms.Label labelSelectionSummary;
		private System.Windows.Forms.Panel panelCopyProgress;
		private System.Windows.Forms.Label labeliTunesProgress;
		private System.Windows.Forms.ProgressBar progressBariTunesCopy;
		private System.Windows.Forms.ProgressBar progressBarCopy;
		private CmovableProgressbar cmovableProgressbar1;
		private System.Windows.Forms.Timer timerGeneralPurpose;
		private System.Windows.Forms.Label labelTip;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripTreeView;
		private System.Windows.Forms.ToolStripMenuItem addFolderToolStripMenuItemTreeView;
		private System.Windows.Forms.ToolStripMenuItem createFolderToolStripMenuItemTreeView;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItemTreeView;
        private IContainer components;

		#endregion

		/// <summary>
		/// Builds the designer controls and loads the button images, but touches no device path.
		/// Device state arrives later through pspPath and initiateMusicControl.
		/// </summary>
		public PSPFMusicControl() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Dragging the slider seeks the current track through setTrackTime.
			cmovableProgressbar1.OnSliderPositionMovedEvent += new SliderPositionMoved(cmovableProgressbar1_OnSliderPositionMovedEvent);
			cmovableProgressbar1.WithHandle = true;
			#region Import in flash rendered images
			// Each button has a normal and a hover bitmap, loaded from resources next to this
			// type. The MouseEnter and MouseLeave handlers swap between them.
			play				= new Bitmap(typeof(PSPFMusicControl),	"play.png");
			play_hover			= new Bitmap(typeof(PSPFMusicControl),	"play_over.png");
			next				= new Bitmap(typeof(PSPFMusicControl),	"next.png");	
			next_hover			= new Bitmap(typeof(PSPFMusicControl),	"next_over.png");	
			pause				= new Bitmap(typeof(PSPFMusicControl),	"pause.png");
			pause_hover			= new Bitmap(typeof(PSPFMusicControl),	"pause_over.png");	
			addfolder			= new Bitmap(typeof(PSPFMusicControl),	"addfolder.png");	
			addfolder_hover		= new Bitmap(typeof(PSPFMusicControl),	"addfolder_hover.png");	
			addmusic			= new Bitmap(typeof(PSPFMusicControl),	"addmusic.png");	
			addmusic_hover		= new Bitmap(typeof(PSPFMusicControl),	"addmusic_hover.png");	
			delete				= new Bitmap(typeof(PSPFMusicControl),	"delete.png");	
			delete_hover		= new Bitmap(typeof(PSPFMusicControl),	"delete_hover.png");	
			createfolder		= new Bitmap(typeof(PSPFMusicControl),	"createfolder.png");	
			createfolder_hover	= new Bitmap(typeof(PSPFMusicControl),	"createfolder_hover.png");	
			itunes				= new Bitmap(typeof(PSPFMusicControl),	"itunes.png");	
			itunes_hover		= new Bitmap(typeof(PSPFMusicControl),	"itunes_over.png");
			back				= new Bitmap(typeof(PSPFMusicControl),	"back.png");
			back_hover			= new Bitmap(typeof(PSPFMusicControl),	"back_hover.png");
			#endregion

			toolTips.SetToolTip(labelCreateFolder,	"Create a new music folder on your PSP");
			toolTips.SetToolTip(labelAddMusic,		"Add music to your PSP");
			toolTips.SetToolTip(labelDelete,		"Delete a folder / music from your PSP");
			toolTips.SetToolTip(labelAddFolder,		"Add a folder of music to your PSP");
			// Created here so the drop and copy handlers can call Clear and Add without null
			// checks.
			_pathsToDelete = new ArrayList();
			_pspMusicPaths = new ArrayList();
		}

		/// <summary>
		/// Empties every list and disables the button panels. Nulling both paths makes later timer
		/// refreshes return early in initiatePSPMusicLists until a new pspPath is set.
		/// </summary>
		public void pspDisconnected() {
			this.treeViewPSPMusicFolders.Nodes.Clear();
			this.listViewTracks.Items.Clear();
			this.paneliTunesControls.Enabled	= false;
			this.panelPlayControls.Enabled		= false;
			this.labelDelete.Enabled			= false;
			this.listViewSource.Items.Clear();
			this.listBoxArtists.Items.Clear();
			this.listBoxAlbums.Items.Clear();
			_pspPath		= null;
			_pspMusicRoot	= null;
		}

		/// <summary>
		/// Rebuilds the music path list with "PSP\MUSIC" first and "MUSIC" second, creating either
		/// folder if it is missing. Nothing changes when psproot does not exist.
		/// </summary>
		private void setMusicPaths(string psproot) {
			if(Directory.Exists(psproot)) {
				_pspMusicPaths.Clear();
				// Paths are joined with a literal backslash. For a root of "E:" the list becomes
				// "E:\PSP\MUSIC" and "E:\MUSIC".
				_pspMusicPaths.Add(psproot+"\\PSP\\MUSIC");
				_pspMusicPaths.Add(psproot+"\\MUSIC");
				if(!Directory.Exists(psproot+"\\PSP\\MUSIC")) {
					Directory.CreateDirectory(psproot+"\\PSP\\MUSIC");
				}
				if(!Directory.Exists(psproot+"\\MUSIC")) {
					Directory.CreateDirectory(psproot+"\\MUSIC");
				}
				_pspMusicRoot = psproot+"\\PSP\\MUSIC";
			}
		}

		/// <summary>
		/// On the first call this loads the demo quota when demo is true. It then tries to bring up
		/// the CQTWrapper player and starts the 5-second refresh timer. Later calls return at once,
		/// so the demo flag cannot change after the first call.
		/// </summary>
		public void initiateMusicControl(bool demo) {
			if(_controlInitiated) return;
			_controlInitiated = true;

			_isDemo = demo;

			if(_isDemo) {
				// First demo run: the full limit is stored, plus the offset.
				if(CRegEntry.readKeyValue("mc_cnt") == null) {
					CRegEntry.setKeyValue("mc_cnt", MUSIC_COPY_DEMO_LIMIT + REG_OFFSET);
				}
				// The stored value is cast straight to int. A stored 88 gives a quota of 50.
				_currentCopyQuota = (int)CRegEntry.readKeyValue("mc_cnt") - REG_OFFSET;

				labelDemoStatus.Visible = true;
				// Only raises a flag; the label changes on the next one-second tick.
				updateDemoCount();
			}

			// The wait cursor and Refresh show the busy state before player setup, which may take
			// a while.
			this.Cursor = Cursors.WaitCursor;
			this.Refresh();
			#region QT Initiation
			// The constructor may throw. The error is only written to the console, and qtplayer
			// stays null.
			try{
				qtplayer = new CQTWrapper();
			} catch(System.Exception ex) {
				Console.WriteLine(ex.ToString());
			}
			// The player is used only when it reports itself installed and both setup calls
			// succeed.
			if(qtplayer != null && qtplayer.QTInstalled) {
				try {
					qtplayer.setVolume(255);
					qtplayer.hideWrapper();
					mediaplayer = qtplayer;
				}catch(System.Exception ex) {
					Console.WriteLine(ex.ToString());
					if(qtplayer != null)
						qtplayer.QTInstalled = false;
				}
			}
			#endregion
			// Without a player, the play and next buttons are hidden. That also stops double-click
			// playback in listViewTracks_DoubleClick.
			if(mediaplayer == null) {
				SetGUIForNoQT();
				this.Refresh();
				// The dialog appears when "show_qt" is missing or equals bool.TrueString ("True").
				// Any other stored string suppresses it.
				if(CRegEntry.readKeyValue("show_qt") == null || ((string)CRegEntry.readKeyValue("show_qt")).Equals(bool.TrueString)) {
					CNoQTInstalled nqt = new CNoQTInstalled();
					nqt.StartPosition = FormStartPosition.CenterScreen;
					nqt.ShowDialog();
				}
			} else {
				// Player events are wired only when a player exists, so their handlers never run
				// with mediaplayer null.
				mediaplayer.OnPlayListCompleteEvent += new System.EventHandler(this.mediaplayer_OnPlayListCompleteEvent);
				mediaplayer.OnTimeProgressEvent		+= new TimeProgressedEventHandler(this.mediaplayer_OnTimeProgressEvent);
				mediaplayer.OnTrackCompleteEvent	+= new TrackPlayCompleteEventHandler(this.mediaplayer_OnTrackCompleteEvent);
			}

			// Refresh checks start only here, so _musicUpdated is not acted on before initiation.
			timerMusicUpdateCheck.Enabled = true;
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Only raises a flag. timerGeneralPurpose_Tick applies it on the UI thread, at most once
		/// per second, so copy-thread callbacks never touch the label directly.
		/// </summary>
		private void updateDemoCount() {
			// Outside demo mode the flag is never raised, so the tick never rewrites the demo
			// label.
			if(!_isDemo) return;
			_needGUIUpdate = true;
		}

		/// <summary>
		/// Runs every second on the UI thread. It is the only place the demo label and the copy
		/// buttons' enabled state react to the quota.
		/// </summary>
		private void timerGeneralPurpose_Tick(object sender, System.EventArgs e) {
			if(!_needGUIUpdate) return;
			// The flag is cleared before the label is applied, so a request raised during this
			// tick is handled on the next one.
			_needGUIUpdate = false;
			// At zero or below, the label says no copies remain and all four copy entry points are
			// disabled. The early return skips the count text.
			if(_currentCopyQuota <= 0) {
				labelDemoStatus.Text		= "DEMO : You cannot copy any more music to your PSP";
				labelAddMusic.Enabled		= false;
				labelAddFolder.Enabled		= false;
				labelCreateFolder.Enabled	= false;
				labelCopyfromiTunes.Enabled	= false;
				return;
			}
			// A quota of 3 shows "DEMO : 3 tracks copies remaining."
			labelDemoStatus.Text = "DEMO : " + _currentCopyQuota + " tracks copies remaining.";
		}

		/// <summary>
		/// Closes the player if one was created; it has no other effect.
		/// </summary>
		public void closedown() {
			if(mediaplayer != null) {
				mediaplayer.Close();
			}
		}

		/// <summary>
		/// Only the play and next buttons are hidden. Their Visible state is later read to decide
		/// whether a double-click plays a track.
		/// </summary>
		private void SetGUIForNoQT() {
			labelPlayButton.Visible			= false;
			labelButtonNext.Visible			= false;
		}

		/// <summary>
		/// components holds the image lists, timers, tool tips and tree context menu created with
		/// the container in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSPFMusicControl));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.panelMain = new System.Windows.Forms.Panel();
            this.paneliTunes = new System.Windows.Forms.Panel();
            this.panelArtists = new System.Windows.Forms.Panel();
            this.listBoxArtists = new System.Windows.Forms.ListBox();
            this.labelArtists = new System.Windows.Forms.Label();
            this.panelAlbums = new System.Windows.Forms.Panel();
            this.listBoxAlbums = new System.Windows.Forms.ListBox();
            this.labelAlbums = new System.Windows.Forms.Label();
            this.panelSources = new System.Windows.Forms.Panel();
            this.listViewSource = new System.Windows.Forms.ListView();
            this.columnSource = new System.Windows.Forms.ColumnHeader();
            this.labelSources = new System.Windows.Forms.Label();
            this.paneliTunesControls = new System.Windows.Forms.Panel();
            this.labelTip = new System.Windows.Forms.Label();
            this.labelSelectionSummarySize = new System.Windows.Forms.Label();
            this.labelSelectionSummary = new System.Windows.Forms.Label();
            this.panelNoiTunes = new System.Windows.Forms.Panel();
            this.pictureBoxiTunes = new System.Windows.Forms.PictureBox();
            this.linkLabeliTunes = new System.Windows.Forms.LinkLabel();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.panelMusicOnPSP = new System.Windows.Forms.Panel();
            this.listViewTracks = new System.Windows.Forms.ListView();
            this.columnHeaderTrack = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSize = new System.Windows.Forms.ColumnHeader();
            this.contextMenuTrackList = new System.Windows.Forms.ContextMenu();
            this.menuItemPlay = new System.Windows.Forms.MenuItem();
            this.menuItemRename = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItemDelete = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItemCreateFolder = new System.Windows.Forms.MenuItem();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelFolders = new System.Windows.Forms.Panel();
            this.treeViewPSPMusicFolders = new System.Windows.Forms.TreeView();
            this.panelPlayControls = new System.Windows.Forms.Panel();
            this.panelNoniTunesControls = new System.Windows.Forms.Panel();
            this.panelCurrentlyPlaying = new System.Windows.Forms.Panel();
            this.cmovableProgressbar1 = new was.customcontrols.CmovableProgressbar();
            this.labelCurrentlyPlaying = new System.Windows.Forms.Label();
            this.labelButtonNext = new System.Windows.Forms.Label();
            this.labelPlayButton = new System.Windows.Forms.Label();
            this.labelCreateFolder = new System.Windows.Forms.Label();
            this.labelAddMusic = new System.Windows.Forms.Label();
            this.labelAddFolder = new System.Windows.Forms.Label();
            this.labelDelete = new System.Windows.Forms.Label();
            this.labeliTunes = new System.Windows.Forms.Label();
            this.panelCopyToPSPProgress = new System.Windows.Forms.Panel();
            this.progressBarCopy = new System.Windows.Forms.ProgressBar();
            this.labelCopyToPSPProgress = new System.Windows.Forms.Label();
            this.labelBackToPSP = new System.Windows.Forms.Label();
            this.labelCopyfromiTunes = new System.Windows.Forms.Label();
            this.panelCopyProgress = new System.Windows.Forms.Panel();
            this.labeliTunesProgress = new System.Windows.Forms.Label();
            this.progressBariTunesCopy = new System.Windows.Forms.ProgressBar();
            this.labelStartingiTunes = new System.Windows.Forms.Label();
            this.imageListTabs = new System.Windows.Forms.ImageList(this.components);
            this.timerMusicUpdateCheck = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelDemoStatus = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.timerGeneralPurpose = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStripTreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addFolderToolStripMenuItemTreeView = new System.Windows.Forms.ToolStripMenuItem();
            this.createFolderToolStripMenuItemTreeView = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItemTreeView = new System.Windows.Forms.ToolStripMenuItem();
            this.panelMain.SuspendLayout();
            this.paneliTunes.SuspendLayout();
            this.panelArtists.SuspendLayout();
            this.panelAlbums.SuspendLayout();
            this.panelSources.SuspendLayout();
            this.paneliTunesControls.SuspendLayout();
            this.panelNoiTunes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxiTunes)).BeginInit();
            this.panelMusicOnPSP.SuspendLayout();
            this.panelFolders.SuspendLayout();
            this.panelPlayControls.SuspendLayout();
            this.panelNoniTunesControls.SuspendLayout();
            this.panelCurrentlyPlaying.SuspendLayout();
            this.panelCopyToPSPProgress.SuspendLayout();
            this.panelCopyProgress.SuspendLayout();
            this.panel1.SuspendLayout();
            this.contextMenuStripTreeView.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            // 
            // panelMain
            // 
            this.panelMain.Controls.Add(this.paneliTunes);
            this.panelMain.Controls.Add(this.panelMusicOnPSP);
            this.panelMain.Controls.Add(this.panelPlayControls);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelMain.Location = new System.Drawing.Point(0, 24);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(733, 418);
            this.panelMain.TabIndex = 15;
            // 
            // paneliTunes
            // 
            this.paneliTunes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.paneliTunes.Controls.Add(this.panelArtists);
            this.paneliTunes.Controls.Add(this.panelAlbums);
            this.paneliTunes.Controls.Add(this.panelSources);
            this.paneliTunes.Controls.Add(this.paneliTunesControls);
            this.paneliTunes.Controls.Add(this.panelNoiTunes);
            this.paneliTunes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.paneliTunes.Location = new System.Drawing.Point(0, 74);
            this.paneliTunes.Name = "paneliTunes";
            this.paneliTunes.Size = new System.Drawing.Size(733, 344);
            this.paneliTunes.TabIndex = 9;
            this.paneliTunes.Visible = false;
            // 
            // panelArtists
            // 
            this.panelArtists.Controls.Add(this.listBoxArtists);
            this.panelArtists.Controls.Add(this.labelArtists);
            this.panelArtists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelArtists.Location = new System.Drawing.Point(184, 0);
            this.panelArtists.Name = "panelArtists";
            this.panelArtists.Size = new System.Drawing.Size(323, 322);
            this.panelArtists.TabIndex = 16;
            // 
            // listBoxArtists
            // 
            this.listBoxArtists.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxArtists.IntegralHeight = false;
            this.listBoxArtists.Location = new System.Drawing.Point(0, 19);
            this.listBoxArtists.Name = "listBoxArtists";
            this.listBoxArtists.Size = new System.Drawing.Size(323, 303);
            this.listBoxArtists.TabIndex = 2;
            this.listBoxArtists.DoubleClick += new System.EventHandler(this.listBoxArtists_DoubleClick);
            this.listBoxArtists.SelectedIndexChanged += new System.EventHandler(this.listBoxArtists_SelectedIndexChanged);
            // 
            // labelArtists
            // 
            this.labelArtists.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelArtists.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelArtists.Location = new System.Drawing.Point(0, 0);
            this.labelArtists.Name = "labelArtists";
            this.labelArtists.Size = new System.Drawing.Size(323, 19);
            this.labelArtists.TabIndex = 1;
            this.labelArtists.Text = "Artists";
            this.labelArtists.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelAlbums
            // 
            this.panelAlbums.Controls.Add(this.listBoxAlbums);
            this.panelAlbums.Controls.Add(this.labelAlbums);
            this.panelAlbums.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelAlbums.Location = new System.Drawing.Point(507, 0);
            this.panelAlbums.Name = "panelAlbums";
            this.panelAlbums.Size = new System.Drawing.Size(224, 322);
            this.panelAlbums.TabIndex = 15;
            // 
            // listBoxAlbums
            // 
            this.listBoxAlbums.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxAlbums.IntegralHeight = false;
            this.listBoxAlbums.Location = new System.Drawing.Point(0, 19);
            this.listBoxAlbums.Name = "listBoxAlbums";
            this.listBoxAlbums.Size = new System.Drawing.Size(224, 303);
            this.listBoxAlbums.TabIndex = 3;
            this.listBoxAlbums.DoubleClick += new System.EventHandler(this.listBoxAlbums_DoubleClick);
            this.listBoxAlbums.SelectedIndexChanged += new System.EventHandler(this.listBoxAlbums_SelectedIndexChanged);
            // 
            // labelAlbums
            // 
            this.labelAlbums.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelAlbums.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelAlbums.Location = new System.Drawing.Point(0, 0);
            this.labelAlbums.Name = "labelAlbums";
            this.labelAlbums.Size = new System.Drawing.Size(224, 19);
            this.labelAlbums.TabIndex = 0;
            this.labelAlbums.Text = "Albums";
            this.labelAlbums.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelSources
            // 
            this.panelSources.Controls.Add(this.listViewSource);
            this.panelSources.Controls.Add(this.labelSources);
            this.panelSources.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelSources.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelSources.Location = new System.Drawing.Point(0, 0);
            this.panelSources.Name = "panelSources";
            this.panelSources.Size = new System.Drawing.Size(184, 322);
            this.panelSources.TabIndex = 14;
            // 
            // listViewSource
            // 
            this.listViewSource.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnSource});
            this.listViewSource.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewSource.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewSource.Location = new System.Drawing.Point(0, 19);
            this.listViewSource.MultiSelect = false;
            this.listViewSource.Name = "listViewSource";
            this.listViewSource.Size = new System.Drawing.Size(184, 303);
            this.listViewSource.SmallImageList = this.imageList1;
            this.listViewSource.TabIndex = 5;
            this.listViewSource.UseCompatibleStateImageBehavior = false;
            this.listViewSource.View = System.Windows.Forms.View.Details;
            this.listViewSource.SelectedIndexChanged += new System.EventHandler(this.listViewSource_SelectedIndexChanged);
            // 
            // labelSources
            // 
            this.labelSources.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelSources.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSources.Location = new System.Drawing.Point(0, 0);
            this.labelSources.Name = "labelSources";
            this.labelSources.Size = new System.Drawing.Size(184, 19);
            this.labelSources.TabIndex = 6;
            this.labelSources.Text = "Playlists";
            this.labelSources.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // paneliTunesControls
            // 
            this.paneliTunesControls.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("paneliTunesControls.BackgroundImage")));
            this.paneliTunesControls.Controls.Add(this.labelTip);
            this.paneliTunesControls.Controls.Add(this.labelSelectionSummarySize);
            this.paneliTunesControls.Controls.Add(this.labelSelectionSummary);
            this.paneliTunesControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.paneliTunesControls.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.paneliTunesControls.Location = new System.Drawing.Point(0, 322);
            this.paneliTunesControls.Name = "paneliTunesControls";
            this.paneliTunesControls.Size = new System.Drawing.Size(731, 20);
            this.paneliTunesControls.TabIndex = 13;
            // 
            // labelTip
            // 
            this.labelTip.BackColor = System.Drawing.Color.Transparent;
            this.labelTip.Dock = System.Windows.Forms.DockStyle.Right;
            this.labelTip.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTip.Location = new System.Drawing.Point(395, 0);
            this.labelTip.Name = "labelTip";
            this.labelTip.Size = new System.Drawing.Size(336, 20);
            this.labelTip.TabIndex = 18;
            this.labelTip.Text = "TIP: Your PSP will not play music from the iTunes Store. ";
            this.labelTip.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelSelectionSummarySize
            // 
            this.labelSelectionSummarySize.BackColor = System.Drawing.Color.Transparent;
            this.labelSelectionSummarySize.Location = new System.Drawing.Point(208, 2);
            this.labelSelectionSummarySize.Name = "labelSelectionSummarySize";
            this.labelSelectionSummarySize.Size = new System.Drawing.Size(181, 16);
            this.labelSelectionSummarySize.TabIndex = 17;
            // 
            // labelSelectionSummary
            // 
            this.labelSelectionSummary.BackColor = System.Drawing.Color.Transparent;
            this.labelSelectionSummary.Location = new System.Drawing.Point(8, 2);
            this.labelSelectionSummary.Name = "labelSelectionSummary";
            this.labelSelectionSummary.Size = new System.Drawing.Size(200, 16);
            this.labelSelectionSummary.TabIndex = 16;
            // 
            // panelNoiTunes
            // 
            this.panelNoiTunes.BackColor = System.Drawing.Color.White;
            this.panelNoiTunes.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelNoiTunes.Controls.Add(this.pictureBoxiTunes);
            this.panelNoiTunes.Controls.Add(this.linkLabeliTunes);
            this.panelNoiTunes.Controls.Add(this.label5);
            this.panelNoiTunes.Controls.Add(this.label4);
            this.panelNoiTunes.Controls.Add(this.label3);
            this.panelNoiTunes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelNoiTunes.Location = new System.Drawing.Point(0, 0);
            this.panelNoiTunes.Name = "panelNoiTunes";
            this.panelNoiTunes.Size = new System.Drawing.Size(731, 342);
            this.panelNoiTunes.TabIndex = 8;
            // 
            // pictureBoxiTunes
            // 
            this.pictureBoxiTunes.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxiTunes.Image")));
            this.pictureBoxiTunes.Location = new System.Drawing.Point(24, 24);
            this.pictureBoxiTunes.Name = "pictureBoxiTunes";
            this.pictureBoxiTunes.Size = new System.Drawing.Size(80, 72);
            this.pictureBoxiTunes.TabIndex = 4;
            this.pictureBoxiTunes.TabStop = false;
            // 
            // linkLabeliTunes
            // 
            this.linkLabeliTunes.Location = new System.Drawing.Point(120, 96);
            this.linkLabeliTunes.Name = "linkLabeliTunes";
            this.linkLabeliTunes.Size = new System.Drawing.Size(208, 16);
            this.linkLabeliTunes.TabIndex = 3;
            this.linkLabeliTunes.TabStop = true;
            this.linkLabeliTunes.Text = "http://www.apple.com/itunes/download/";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(120, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(144, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "Simply follow this link...";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(120, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(344, 16);
            this.label4.TabIndex = 1;
            this.label4.Text = "You can download iTunes, free of charge from Apple Computer Inc.";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(120, 24);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(303, 15);
            this.label3.TabIndex = 0;
            this.label3.Text = "PSP Feeder cannot find iTunes installed on this PC.";
            // 
            // panelMusicOnPSP
            // 
            this.panelMusicOnPSP.Controls.Add(this.listViewTracks);
            this.panelMusicOnPSP.Controls.Add(this.splitter1);
            this.panelMusicOnPSP.Controls.Add(this.panelFolders);
            this.panelMusicOnPSP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMusicOnPSP.Location = new System.Drawing.Point(0, 74);
            this.panelMusicOnPSP.Name = "panelMusicOnPSP";
            this.panelMusicOnPSP.Size = new System.Drawing.Size(733, 344);
            this.panelMusicOnPSP.TabIndex = 8;
            // 
            // listViewTracks
            // 
            this.listViewTracks.AllowDrop = true;
            this.listViewTracks.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listViewTracks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderTrack,
            this.columnHeaderSize});
            this.listViewTracks.ContextMenu = this.contextMenuTrackList;
            this.listViewTracks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewTracks.FullRowSelect = true;
            this.listViewTracks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewTracks.LabelEdit = true;
            this.listViewTracks.Location = new System.Drawing.Point(189, 0);
            this.listViewTracks.Name = "listViewTracks";
            this.listViewTracks.Size = new System.Drawing.Size(544, 344);
            this.listViewTracks.SmallImageList = this.imageList1;
            this.listViewTracks.TabIndex = 6;
            this.listViewTracks.UseCompatibleStateImageBehavior = false;
            this.listViewTracks.View = System.Windows.Forms.View.Details;
            this.listViewTracks.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewTracks_DragEnter);
            this.listViewTracks.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewTracks_DragDrop);
            this.listViewTracks.DoubleClick += new System.EventHandler(this.listViewTracks_DoubleClick);
            this.listViewTracks.SelectedIndexChanged += new System.EventHandler(this.listViewTracks_SelectedIndexChanged);
            this.listViewTracks.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewTracks_AfterLabelEdit);
            this.listViewTracks.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewTracks_KeyUp);
            this.listViewTracks.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewTracks_ItemDrag);
            this.listViewTracks.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewTracks_BeforeLabelEdit);
            // 
            // columnHeaderTrack
            // 
            this.columnHeaderTrack.Text = "Track";
            this.columnHeaderTrack.Width = 100;
            // 
            // columnHeaderSize
            // 
            this.columnHeaderSize.Text = "File Size";
            this.columnHeaderSize.Width = 82;
            // 
            // contextMenuTrackList
            // 
            this.contextMenuTrackList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemPlay,
            this.menuItemRename,
            this.menuItem4,
            this.menuItemDelete,
            this.menuItem1,
            this.menuItemCreateFolder});
            this.contextMenuTrackList.Popup += new System.EventHandler(this.contextMenuTrackList_Popup);
            // 
            // menuItemPlay
            // 
            this.menuItemPlay.Index = 0;
            this.menuItemPlay.Text = "Play";
            this.menuItemPlay.Click += new System.EventHandler(this.menuItemPlay_Click);
            // 
            // menuItemRename
            // 
            this.menuItemRename.Index = 1;
            this.menuItemRename.Text = "Rename";
            this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            // 
            // menuItemDelete
            // 
            this.menuItemDelete.Index = 3;
            this.menuItemDelete.Text = "Delete";
            this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 4;
            this.menuItem1.Text = "-";
            // 
            // menuItemCreateFolder
            // 
            this.menuItemCreateFolder.Index = 5;
            this.menuItemCreateFolder.Text = "Create Folder";
            this.menuItemCreateFolder.Click += new System.EventHandler(this.menuItemCreateFolder_Click);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Silver;
            this.splitter1.Location = new System.Drawing.Point(184, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(5, 344);
            this.splitter1.TabIndex = 8;
            this.splitter1.TabStop = false;
            // 
            // panelFolders
            // 
            this.panelFolders.Controls.Add(this.treeViewPSPMusicFolders);
            this.panelFolders.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelFolders.Location = new System.Drawing.Point(0, 0);
            this.panelFolders.Name = "panelFolders";
            this.panelFolders.Size = new System.Drawing.Size(184, 344);
            this.panelFolders.TabIndex = 4;
            // 
            // treeViewPSPMusicFolders
            // 
            this.treeViewPSPMusicFolders.AllowDrop = true;
            this.treeViewPSPMusicFolders.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeViewPSPMusicFolders.ContextMenuStrip = this.contextMenuStripTreeView;
            this.treeViewPSPMusicFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewPSPMusicFolders.ImageIndex = 0;
            this.treeViewPSPMusicFolders.ImageList = this.imageList1;
            this.treeViewPSPMusicFolders.Location = new System.Drawing.Point(0, 0);
            this.treeViewPSPMusicFolders.Name = "treeViewPSPMusicFolders";
            this.treeViewPSPMusicFolders.SelectedImageIndex = 0;
            this.treeViewPSPMusicFolders.Size = new System.Drawing.Size(184, 344);
            this.treeViewPSPMusicFolders.TabIndex = 0;
            this.treeViewPSPMusicFolders.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewPSPMusicFolders_DragDrop);
            this.treeViewPSPMusicFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewPSPMusicFolders_AfterSelect);
            this.treeViewPSPMusicFolders.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewPSPMusicFolders_DragEnter);
            this.treeViewPSPMusicFolders.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewPSPMusicFolders_MouseDown);
            // 
            // panelPlayControls
            // 
            this.panelPlayControls.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPlayControls.BackgroundImage")));
            this.panelPlayControls.Controls.Add(this.panelNoniTunesControls);
            this.panelPlayControls.Controls.Add(this.labelBackToPSP);
            this.panelPlayControls.Controls.Add(this.labelCopyfromiTunes);
            this.panelPlayControls.Controls.Add(this.panelCopyProgress);
            this.panelPlayControls.Controls.Add(this.labelStartingiTunes);
            this.panelPlayControls.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPlayControls.Enabled = false;
            this.panelPlayControls.Location = new System.Drawing.Point(0, 0);
            this.panelPlayControls.Name = "panelPlayControls";
            this.panelPlayControls.Size = new System.Drawing.Size(733, 74);
            this.panelPlayControls.TabIndex = 3;
            // 
            // panelNoniTunesControls
            // 
            this.panelNoniTunesControls.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelNoniTunesControls.BackColor = System.Drawing.Color.Transparent;
            this.panelNoniTunesControls.Controls.Add(this.panelCurrentlyPlaying);
            this.panelNoniTunesControls.Controls.Add(this.labelButtonNext);
            this.panelNoniTunesControls.Controls.Add(this.labelPlayButton);
            this.panelNoniTunesControls.Controls.Add(this.labelCreateFolder);
            this.panelNoniTunesControls.Controls.Add(this.labelAddMusic);
            this.panelNoniTunesControls.Controls.Add(this.labelAddFolder);
            this.panelNoniTunesControls.Controls.Add(this.labelDelete);
            this.panelNoniTunesControls.Controls.Add(this.labeliTunes);
            this.panelNoniTunesControls.Controls.Add(this.panelCopyToPSPProgress);
            this.panelNoniTunesControls.Location = new System.Drawing.Point(3, 2);
            this.panelNoniTunesControls.Name = "panelNoniTunesControls";
            this.panelNoniTunesControls.Size = new System.Drawing.Size(724, 72);
            this.panelNoniTunesControls.TabIndex = 9;
            // 
            // panelCurrentlyPlaying
            // 
            this.panelCurrentlyPlaying.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCurrentlyPlaying.BackColor = System.Drawing.Color.Transparent;
            this.panelCurrentlyPlaying.Controls.Add(this.cmovableProgressbar1);
            this.panelCurrentlyPlaying.Controls.Add(this.labelCurrentlyPlaying);
            this.panelCurrentlyPlaying.Location = new System.Drawing.Point(331, 13);
            this.panelCurrentlyPlaying.Name = "panelCurrentlyPlaying";
            this.panelCurrentlyPlaying.Size = new System.Drawing.Size(388, 46);
            this.panelCurrentlyPlaying.TabIndex = 1;
            this.panelCurrentlyPlaying.Visible = false;
            // 
            // cmovableProgressbar1
            // 
            this.cmovableProgressbar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmovableProgressbar1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.cmovableProgressbar1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("cmovableProgressbar1.BackgroundImage")));
            this.cmovableProgressbar1.CenterString = null;
            this.cmovableProgressbar1.CurrentPosition = 0;
            this.cmovableProgressbar1.Location = new System.Drawing.Point(9, 29);
            this.cmovableProgressbar1.MaximumPosition = 0;
            this.cmovableProgressbar1.Name = "cmovableProgressbar1";
            this.cmovableProgressbar1.ProgressBarColor = was.customcontrols.CmovableProgressbar.BarColor.black;
            this.cmovableProgressbar1.Size = new System.Drawing.Size(371, 13);
            this.cmovableProgressbar1.TabIndex = 4;
            this.cmovableProgressbar1.TextIsTime = true;
            this.cmovableProgressbar1.WithHandle = true;
            this.cmovableProgressbar1.WithText = true;
            // 
            // labelCurrentlyPlaying
            // 
            this.labelCurrentlyPlaying.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCurrentlyPlaying.Location = new System.Drawing.Point(14, 8);
            this.labelCurrentlyPlaying.Name = "labelCurrentlyPlaying";
            this.labelCurrentlyPlaying.Size = new System.Drawing.Size(354, 14);
            this.labelCurrentlyPlaying.TabIndex = 3;
            this.labelCurrentlyPlaying.Text = "<currently playing>";
            this.labelCurrentlyPlaying.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelButtonNext
            // 
            this.labelButtonNext.BackColor = System.Drawing.Color.Transparent;
            this.labelButtonNext.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelButtonNext.Image = ((System.Drawing.Image)(resources.GetObject("labelButtonNext.Image")));
            this.labelButtonNext.Location = new System.Drawing.Point(48, 4);
            this.labelButtonNext.Name = "labelButtonNext";
            this.labelButtonNext.Size = new System.Drawing.Size(32, 33);
            this.labelButtonNext.TabIndex = 2;
            this.labelButtonNext.MouseLeave += new System.EventHandler(this.labelButtonNext_MouseLeave);
            this.labelButtonNext.Click += new System.EventHandler(this.labelButtonNext_Click);
            this.labelButtonNext.MouseEnter += new System.EventHandler(this.labelButtonNext_MouseEnter);
            // 
            // labelPlayButton
            // 
            this.labelPlayButton.BackColor = System.Drawing.Color.Transparent;
            this.labelPlayButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelPlayButton.Image = ((System.Drawing.Image)(resources.GetObject("labelPlayButton.Image")));
            this.labelPlayButton.Location = new System.Drawing.Point(8, 0);
            this.labelPlayButton.Name = "labelPlayButton";
            this.labelPlayButton.Size = new System.Drawing.Size(40, 43);
            this.labelPlayButton.TabIndex = 0;
            this.labelPlayButton.MouseLeave += new System.EventHandler(this.labelPlayButton_MouseLeave);
            this.labelPlayButton.Click += new System.EventHandler(this.labelPlayButton_Click);
            this.labelPlayButton.MouseEnter += new System.EventHandler(this.labelPlayButton_MouseEnter);
            // 
            // labelCreateFolder
            // 
            this.labelCreateFolder.BackColor = System.Drawing.Color.Transparent;
            this.labelCreateFolder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelCreateFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelCreateFolder.Image")));
            this.labelCreateFolder.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelCreateFolder.Location = new System.Drawing.Point(184, 0);
            this.labelCreateFolder.Name = "labelCreateFolder";
            this.labelCreateFolder.Size = new System.Drawing.Size(40, 68);
            this.labelCreateFolder.TabIndex = 7;
            this.labelCreateFolder.Text = "Create Folder";
            this.labelCreateFolder.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelCreateFolder.MouseLeave += new System.EventHandler(this.labelCreateFolder_MouseLeave);
            this.labelCreateFolder.Click += new System.EventHandler(this.labelCreateFolder_Click);
            this.labelCreateFolder.MouseEnter += new System.EventHandler(this.labelCreateFolder_MouseEnter);
            // 
            // labelAddMusic
            // 
            this.labelAddMusic.BackColor = System.Drawing.Color.Transparent;
            this.labelAddMusic.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelAddMusic.Image = ((System.Drawing.Image)(resources.GetObject("labelAddMusic.Image")));
            this.labelAddMusic.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelAddMusic.Location = new System.Drawing.Point(88, 0);
            this.labelAddMusic.Name = "labelAddMusic";
            this.labelAddMusic.Size = new System.Drawing.Size(40, 69);
            this.labelAddMusic.TabIndex = 4;
            this.labelAddMusic.Text = "Add Music";
            this.labelAddMusic.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelAddMusic.MouseLeave += new System.EventHandler(this.labelAddMusic_MouseLeave);
            this.labelAddMusic.Click += new System.EventHandler(this.labelAddMusic_Click);
            this.labelAddMusic.MouseEnter += new System.EventHandler(this.labelAddMusic_MouseEnter);
            // 
            // labelAddFolder
            // 
            this.labelAddFolder.BackColor = System.Drawing.Color.Transparent;
            this.labelAddFolder.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelAddFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelAddFolder.Image")));
            this.labelAddFolder.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelAddFolder.Location = new System.Drawing.Point(136, 0);
            this.labelAddFolder.Name = "labelAddFolder";
            this.labelAddFolder.Size = new System.Drawing.Size(40, 69);
            this.labelAddFolder.TabIndex = 5;
            this.labelAddFolder.Text = "Add Folder";
            this.labelAddFolder.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelAddFolder.MouseLeave += new System.EventHandler(this.labelAddFolder_MouseLeave);
            this.labelAddFolder.Click += new System.EventHandler(this.labelAddFolder_Click);
            this.labelAddFolder.MouseEnter += new System.EventHandler(this.labelAddFolder_MouseEnter);
            // 
            // labelDelete
            // 
            this.labelDelete.BackColor = System.Drawing.Color.Transparent;
            this.labelDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelDelete.Enabled = false;
            this.labelDelete.Image = ((System.Drawing.Image)(resources.GetObject("labelDelete.Image")));
            this.labelDelete.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelDelete.Location = new System.Drawing.Point(279, 0);
            this.labelDelete.Name = "labelDelete";
            this.labelDelete.Size = new System.Drawing.Size(40, 68);
            this.labelDelete.TabIndex = 3;
            this.labelDelete.Text = "Delete";
            this.labelDelete.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelDelete.MouseLeave += new System.EventHandler(this.labelDelete_MouseLeave);
            this.labelDelete.Click += new System.EventHandler(this.labelDelete_Click);
            this.labelDelete.MouseEnter += new System.EventHandler(this.labelDelete_MouseEnter);
            // 
            // labeliTunes
            // 
            this.labeliTunes.BackColor = System.Drawing.Color.Transparent;
            this.labeliTunes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labeliTunes.Image = ((System.Drawing.Image)(resources.GetObject("labeliTunes.Image")));
            this.labeliTunes.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labeliTunes.Location = new System.Drawing.Point(232, 1);
            this.labeliTunes.Name = "labeliTunes";
            this.labeliTunes.Size = new System.Drawing.Size(40, 67);
            this.labeliTunes.TabIndex = 8;
            this.labeliTunes.Text = "iTunes";
            this.labeliTunes.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTips.SetToolTip(this.labeliTunes, "Copy music to your PSP from iTunes.");
            this.labeliTunes.MouseLeave += new System.EventHandler(this.labeliTunes_MouseLeave);
            this.labeliTunes.Click += new System.EventHandler(this.labeliTunes_Click);
            this.labeliTunes.MouseEnter += new System.EventHandler(this.labeliTunes_MouseEnter);
            // 
            // panelCopyToPSPProgress
            // 
            this.panelCopyToPSPProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCopyToPSPProgress.BackColor = System.Drawing.Color.Transparent;
            this.panelCopyToPSPProgress.Controls.Add(this.progressBarCopy);
            this.panelCopyToPSPProgress.Controls.Add(this.labelCopyToPSPProgress);
            this.panelCopyToPSPProgress.Location = new System.Drawing.Point(336, 8);
            this.panelCopyToPSPProgress.Name = "panelCopyToPSPProgress";
            this.panelCopyToPSPProgress.Size = new System.Drawing.Size(380, 58);
            this.panelCopyToPSPProgress.TabIndex = 6;
            this.panelCopyToPSPProgress.Visible = false;
            // 
            // progressBarCopy
            // 
            this.progressBarCopy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarCopy.Location = new System.Drawing.Point(7, 32);
            this.progressBarCopy.Name = "progressBarCopy";
            this.progressBarCopy.Size = new System.Drawing.Size(365, 14);
            this.progressBarCopy.TabIndex = 1;
            // 
            // labelCopyToPSPProgress
            // 
            this.labelCopyToPSPProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCopyToPSPProgress.Location = new System.Drawing.Point(8, 16);
            this.labelCopyToPSPProgress.Name = "labelCopyToPSPProgress";
            this.labelCopyToPSPProgress.Size = new System.Drawing.Size(365, 13);
            this.labelCopyToPSPProgress.TabIndex = 0;
            this.labelCopyToPSPProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelBackToPSP
            // 
            this.labelBackToPSP.BackColor = System.Drawing.Color.Transparent;
            this.labelBackToPSP.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelBackToPSP.Image = ((System.Drawing.Image)(resources.GetObject("labelBackToPSP.Image")));
            this.labelBackToPSP.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelBackToPSP.Location = new System.Drawing.Point(10, 4);
            this.labelBackToPSP.Name = "labelBackToPSP";
            this.labelBackToPSP.Size = new System.Drawing.Size(125, 67);
            this.labelBackToPSP.TabIndex = 10;
            this.labelBackToPSP.Text = "Back to Music on PSP";
            this.labelBackToPSP.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.labelBackToPSP.MouseLeave += new System.EventHandler(this.labelBackToPSP_MouseLeave);
            this.labelBackToPSP.Click += new System.EventHandler(this.labelBackToPSP_Click);
            this.labelBackToPSP.MouseEnter += new System.EventHandler(this.labelBackToPSP_MouseEnter);
            // 
            // labelCopyfromiTunes
            // 
            this.labelCopyfromiTunes.BackColor = System.Drawing.Color.Transparent;
            this.labelCopyfromiTunes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelCopyfromiTunes.Enabled = false;
            this.labelCopyfromiTunes.Image = ((System.Drawing.Image)(resources.GetObject("labelCopyfromiTunes.Image")));
            this.labelCopyfromiTunes.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelCopyfromiTunes.Location = new System.Drawing.Point(146, 3);
            this.labelCopyfromiTunes.Name = "labelCopyfromiTunes";
            this.labelCopyfromiTunes.Size = new System.Drawing.Size(60, 69);
            this.labelCopyfromiTunes.TabIndex = 11;
            this.labelCopyfromiTunes.Text = "Copy Selection";
            this.labelCopyfromiTunes.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.toolTips.SetToolTip(this.labelCopyfromiTunes, "Copy selected items to your PSP.");
            this.labelCopyfromiTunes.MouseLeave += new System.EventHandler(this.labelCopyfromiTunes_MouseLeave);
            this.labelCopyfromiTunes.Click += new System.EventHandler(this.labelCopyfromiTunes_Click);
            this.labelCopyfromiTunes.MouseEnter += new System.EventHandler(this.labelCopyfromiTunes_MouseEnter);
            // 
            // panelCopyProgress
            // 
            this.panelCopyProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCopyProgress.BackColor = System.Drawing.Color.Transparent;
            this.panelCopyProgress.Controls.Add(this.labeliTunesProgress);
            this.panelCopyProgress.Controls.Add(this.progressBariTunesCopy);
            this.panelCopyProgress.Location = new System.Drawing.Point(232, 9);
            this.panelCopyProgress.Name = "panelCopyProgress";
            this.panelCopyProgress.Size = new System.Drawing.Size(492, 56);
            this.panelCopyProgress.TabIndex = 15;
            this.panelCopyProgress.Visible = false;
            // 
            // labeliTunesProgress
            // 
            this.labeliTunesProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labeliTunesProgress.BackColor = System.Drawing.Color.Transparent;
            this.labeliTunesProgress.Location = new System.Drawing.Point(8, 12);
            this.labeliTunesProgress.Name = "labeliTunesProgress";
            this.labeliTunesProgress.Size = new System.Drawing.Size(472, 16);
            this.labeliTunesProgress.TabIndex = 1;
            this.labeliTunesProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBariTunesCopy
            // 
            this.progressBariTunesCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBariTunesCopy.BackColor = System.Drawing.SystemColors.Control;
            this.progressBariTunesCopy.Location = new System.Drawing.Point(8, 28);
            this.progressBariTunesCopy.Name = "progressBariTunesCopy";
            this.progressBariTunesCopy.Size = new System.Drawing.Size(472, 16);
            this.progressBariTunesCopy.TabIndex = 0;
            // 
            // labelStartingiTunes
            // 
            this.labelStartingiTunes.BackColor = System.Drawing.Color.Transparent;
            this.labelStartingiTunes.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelStartingiTunes.Location = new System.Drawing.Point(239, 29);
            this.labelStartingiTunes.Name = "labelStartingiTunes";
            this.labelStartingiTunes.Size = new System.Drawing.Size(100, 16);
            this.labelStartingiTunes.TabIndex = 14;
            this.labelStartingiTunes.Text = "Starting iTunes...";
            this.labelStartingiTunes.Visible = false;
            // 
            // imageListTabs
            // 
            this.imageListTabs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTabs.ImageStream")));
            this.imageListTabs.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTabs.Images.SetKeyName(0, "");
            this.imageListTabs.Images.SetKeyName(1, "");
            this.imageListTabs.Images.SetKeyName(2, "");
            this.imageListTabs.Images.SetKeyName(3, "");
            // 
            // timerMusicUpdateCheck
            // 
            this.timerMusicUpdateCheck.Interval = 5000;
            this.timerMusicUpdateCheck.Tick += new System.EventHandler(this.timerMusicUpdateCheck_Tick);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "All Music File Types|*.mp3;*.m4a;*.wav;*.ogg;*.wma|All Files|*.*";
            this.openFileDialog1.Multiselect = true;
            this.openFileDialog1.Title = "Select music files to add...";
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.Description = "Select a folder containing music to add to your PSP...";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Gray;
            this.panel1.Controls.Add(this.labelDemoStatus);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(733, 24);
            this.panel1.TabIndex = 15;
            // 
            // labelDemoStatus
            // 
            this.labelDemoStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDemoStatus.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDemoStatus.ForeColor = System.Drawing.Color.White;
            this.labelDemoStatus.Location = new System.Drawing.Point(320, 4);
            this.labelDemoStatus.Name = "labelDemoStatus";
            this.labelDemoStatus.Size = new System.Drawing.Size(408, 16);
            this.labelDemoStatus.TabIndex = 2;
            this.labelDemoStatus.Text = "Demo";
            this.labelDemoStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.labelDemoStatus.Visible = false;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(4, 5);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(288, 14);
            this.label2.TabIndex = 0;
            this.label2.Text = "Add, Play and Delete Music on your PSP.";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timerGeneralPurpose
            // 
            this.timerGeneralPurpose.Enabled = true;
            this.timerGeneralPurpose.Interval = 1000;
            this.timerGeneralPurpose.Tick += new System.EventHandler(this.timerGeneralPurpose_Tick);
            // 
            // contextMenuStripTreeView
            // 
            this.contextMenuStripTreeView.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addFolderToolStripMenuItemTreeView,
            this.createFolderToolStripMenuItemTreeView,
            this.toolStripSeparator1,
            this.deleteToolStripMenuItemTreeView});
            this.contextMenuStripTreeView.Name = "contextMenuStripTreeView";
            this.contextMenuStripTreeView.ShowImageMargin = false;
            this.contextMenuStripTreeView.Size = new System.Drawing.Size(128, 98);
            this.contextMenuStripTreeView.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripTreeView_Opening);
            // 
            // addFolderToolStripMenuItemTreeView
            // 
            this.addFolderToolStripMenuItemTreeView.Name = "addFolderToolStripMenuItemTreeView";
            this.addFolderToolStripMenuItemTreeView.Size = new System.Drawing.Size(152, 22);
            this.addFolderToolStripMenuItemTreeView.Text = "Add Folder...";
            this.addFolderToolStripMenuItemTreeView.Click += new System.EventHandler(this.addFolderToolStripMenuItemTreeView_Click);
            // 
            // createFolderToolStripMenuItemTreeView
            // 
            this.createFolderToolStripMenuItemTreeView.Name = "createFolderToolStripMenuItemTreeView";
            this.createFolderToolStripMenuItemTreeView.Size = new System.Drawing.Size(152, 22);
            this.createFolderToolStripMenuItemTreeView.Text = "Create Folder...";
            this.createFolderToolStripMenuItemTreeView.Click += new System.EventHandler(this.createFolderToolStripMenuItemTreeView_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // deleteToolStripMenuItemTreeView
            // 
            this.deleteToolStripMenuItemTreeView.Name = "deleteToolStripMenuItemTreeView";
            this.deleteToolStripMenuItemTreeView.Size = new System.Drawing.Size(152, 22);
            this.deleteToolStripMenuItemTreeView.Text = "Delete Folder";
            this.deleteToolStripMenuItemTreeView.Click += new System.EventHandler(this.deleteToolStripMenuItemTreeView_Click);
            // 
            // PSPFMusicControl
            // 
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panel1);
            this.Name = "PSPFMusicControl";
            this.Size = new System.Drawing.Size(733, 442);
            this.Load += new System.EventHandler(this.PSPFMusicControl_Load);
            this.Resize += new System.EventHandler(this.PSPFMusicControl_Resize);
            this.panelMain.ResumeLayout(false);
            this.paneliTunes.ResumeLayout(false);
            this.panelArtists.ResumeLayout(false);
            this.panelAlbums.ResumeLayout(false);
            this.panelSources.ResumeLayout(false);
            this.paneliTunesControls.ResumeLayout(false);
            this.panelNoiTunes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxiTunes)).EndInit();
            this.panelMusicOnPSP.ResumeLayout(false);
            this.panelFolders.ResumeLayout(false);
            this.panelPlayControls.ResumeLayout(false);
            this.panelNoniTunesControls.ResumeLayout(false);
            this.panelCurrentlyPlaying.ResumeLayout(false);
            this.panelCopyToPSPProgress.ResumeLayout(false);
            this.panelCopyProgress.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.contextMenuStripTreeView.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Builds the tree if pspPath was set before the control loaded. Otherwise the guard in
		/// initiatePSPMusicLists returns early.
		/// </summary>
		private void PSPFMusicControl_Load(object sender, System.EventArgs e) {
			initiatePSPMusicLists();
		}

		#region CopyThread Event Handling
		/// <summary>
		/// Raised on the copy thread; the work is forwarded to the marshalling method.
		/// </summary>
		private void ct_OnAllCopyingComplete(object sender, CopyEventArgs cea) {
			ct_OnAllCopyingComplete_THRDSAFE();
		}

		/// <summary>
		/// Parameterless delegate used to re-enter a handler on the UI thread through Invoke.
		/// _iTunes_OniTunesUpdated also uses it for populateiTunesLists.
		/// </summary>
		delegate void CallBackThreadSafe();
		private void ct_OnAllCopyingComplete_THRDSAFE() {
			// Off the UI thread, Invoke re-runs this same method on the UI thread and blocks the
			// caller until it returns. There InvokeRequired is false and the else branch runs.
			if(this.InvokeRequired) {
				try {
					CallBackThreadSafe cbts = new CallBackThreadSafe(ct_OnAllCopyingComplete_THRDSAFE);
					// Invoke throws once the control's handle is gone, for example after disposal.
					// The exception is swallowed and the update is dropped.
					this.Invoke(cbts);
				} catch(System.Exception) {}
			} else {
				// The tree is rebuilt on the next refresh tick, not here.
				_musicUpdated = true;
				this.panelCopyProgress.Visible = false;
				// Restores the caption that labelCopyfromiTunes_Click changed to "Cancel Copy"
				// when the job started.
				this.labelCopyfromiTunes.Text = "Copy Selection";
				updateDemoCount();
			}
		}

		private void ct_OnCopyTrackStart(object sender, CopyEventArgs cea) {
			ct_OnCopyTrackStart_THRDSAFE(cea);
		}

		/// <summary>
		/// Same marshalling pattern, for handlers that need the CopyEventArgs.
		/// </summary>
		delegate void CallBackThreadSafeWithCCE(CopyEventArgs cea);
		private void ct_OnCopyTrackStart_THRDSAFE(CopyEventArgs cea) {
			if(this.InvokeRequired) {
				try {
					CallBackThreadSafeWithCCE cbts = new CallBackThreadSafeWithCCE(ct_OnCopyTrackStart_THRDSAFE);
					this.Invoke(cbts, new object[]{cea});
				} catch(System.Exception) {}
			} else {
				this.panelCopyProgress.Visible = true;
				this.Refresh();
				// Maximum is set before Value because ProgressBar rejects a Value above its
				// current Maximum. Track 3 of 10 sets Maximum 10 and then Value 3.
				this.progressBariTunesCopy.Maximum = cea.TotalTracks;
				this.progressBariTunesCopy.Value = cea.TrackNumber;
				this.labeliTunesProgress.Text = "Copying track " + cea.TrackNumber + " of " + cea.TotalTracks;
				this.Refresh();
			}
		}

		private void ct_OnCopyTrackComplete(object sender, CopyEventArgs cea) {
			ct_OnCopyTrackComplete_THRDSAFE();
		}

		/// <summary>
		/// A finished track only raises the demo flag; the quota itself was charged when the batch
		/// started.
		/// </summary>
		private void ct_OnCopyTrackComplete_THRDSAFE() {
			if(this.InvokeRequired) {
				try {
					CallBackThreadSafe cbts = new CallBackThreadSafe(ct_OnCopyTrackComplete_THRDSAFE);
					this.Invoke(cbts);
				} catch(System.Exception) {}
			} else {
				updateDemoCount();
			}
		}
		#endregion

		#region iTunes Accessor Functionality.
		/// <summary>
		/// Rebuilds the album list from every selected artist and adds up their track counts and
		/// sizes. For example, 10 tracks for one artist plus 5 for another gives a summary of 15
		/// tracks. Null album names are skipped.
		/// </summary>
		private void listBoxArtists_SelectedIndexChanged(object sender, System.EventArgs e) {
			listBoxAlbums.Items.Clear();
			iTunesWrapper.SSelectionSummary ss = new iTunesWrapper.SSelectionSummary();
			foreach(string s in this.listBoxArtists.SelectedItems) {
				ArrayList albums = new ArrayList();
				iTunesWrapper.SSelectionSummary artistSummary = new iTunesWrapper.SSelectionSummary();
				// albums and artistSummary are filled through ref by the wrapper, one fresh pair
				// per artist.
				_iTunes.getAlbumsByArtist(s, ref albums, ref artistSummary);
				ss.NumberOfTracks += artistSummary.NumberOfTracks;
				ss.SizeOfSelection += artistSummary.SizeOfSelection;
				foreach(string album in albums) {
					if(album != null)
						this.listBoxAlbums.Items.Add(album);
                }
			}
			displaySelectionSummary(ref ss);
		}

		/// <summary>
		/// Index 0 is the "Library" entry that populateiTunesLists always adds first. The artist
		/// and album lists are usable only while it is selected.
		/// </summary>
		private void listViewSource_SelectedIndexChanged(object sender, System.EventArgs e) {
			listBoxArtists.Enabled	= listViewSource.SelectedIndices.Contains(0);
			listBoxAlbums.Enabled	= listViewSource.SelectedIndices.Contains(0);
			// For a playlist, the first selected item's summary is shown. With Library or nothing
			// selected, the summary is hidden and the artist and album handlers fill it instead.
			if(!listViewSource.SelectedIndices.Contains(0) && listViewSource.SelectedItems.Count > 0) {
				iTunesWrapper.SSelectionSummary ss = _iTunes.getPlaylistSelectionSummary(listViewSource.SelectedItems[0].Text);
				displaySelectionSummary(ref ss);
			} else {
				hideSelectionSummary();
			}
		}

		/// <summary>
		/// SelectedItem is null when the selection is cleared. Otherwise the summary covers the
		/// first selected album only.
		/// </summary>
		private void listBoxAlbums_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(listBoxAlbums.SelectedItem == null) return;
			iTunesWrapper.SSelectionSummary ss = _iTunes.getAlbumSelectionSummary(listBoxAlbums.SelectedItem.ToString());
			displaySelectionSummary(ref ss);
	
		}

		/// <summary>
		/// A zero-track selection disables Copy Selection and hides the size label. Any other count
		/// enables the button and shows the count with a formatted total size.
		/// </summary>
		private void displaySelectionSummary(ref iTunesWrapper.SSelectionSummary ss) {
			this.labelSelectionSummary.Visible		= true;
			if(ss.NumberOfTracks == 0) {
                labelSelectionSummary.Text		= "Your selection contains no tracks.";
				labelSelectionSummarySize.Visible = false;
				labelCopyfromiTunes.Enabled		= false;
				this.Refresh();
				return;
			}
			labelSelectionSummarySize.Visible	= true;
			labelCopyfromiTunes.Enabled			= true;
			labelSelectionSummary.Text			= "Your selection contains " + ss.NumberOfTracks + " tracks.";
			labelSelectionSummarySize.Text		= "Total file size " + Utilities.formatFileSize(ss.SizeOfSelection) + ".";
		}

		/// <summary>
		/// Hides both summary labels but leaves the copy button's enabled state as it was.
		/// </summary>
		private void hideSelectionSummary() {
			this.labelSelectionSummary.Visible		= false;
			this.labelSelectionSummarySize.Visible	= false;

		}
		#endregion

		private void linkLabeliTunes_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			was.utilities.Utilities.OpenWithShell("http://www.apple.com/itunes/download/");
		}

		/// <summary>
		/// The wrapper may raise this off the UI thread. In that case Invoke runs
		/// populateiTunesLists on the UI thread, and the return stops it from running a second time
		/// here.
		/// </summary>
		private void _iTunes_OniTunesUpdated(object sender, EventArgs e) {
			if(this.InvokeRequired) {
				CallBackThreadSafe cbts = new CallBackThreadSafe(this.populateiTunesLists);
				this.Invoke(cbts);
				return;
			}
			populateiTunesLists();
			
		}

		/// <summary>
		/// Does nothing without an installed wrapper. Otherwise it rebuilds the sources list with
		/// Library first and then the playlists, and refills the artist list. Album entries appear
		/// only after an artist is selected.
		/// </summary>
		private void populateiTunesLists() {
			if(_iTunes == null || !_iTunes.IsiTunesInstalled)
				return ;
			
			listViewSource.Items.Clear();
			listBoxArtists.Items.Clear();
			listBoxAlbums.Items.Clear();
			listBoxArtists.Enabled	= false;
			listBoxAlbums.Enabled	= false;
			// Image 2 marks Library and image 3 marks playlists in imageList1.
			listViewSource.Items.Add("Library", 2);

			ArrayList playlists = _iTunes.getiTunesPlaylists();
			foreach(string s in playlists) {
				listViewSource.Items.Add(s, 3);
			}
			
			// The single column takes the list width minus 15 pixels.
			listViewSource.Columns[0].Width = listViewSource.Width-15;
			// Selecting index 0 raises listViewSource_SelectedIndexChanged, which enables the
			// artist and album lists disabled above.
			listViewSource.Items[0].Selected = true;
			listViewSource.Items[0].Focused = true;

			listBoxArtists.Items.AddRange(_iTunes.getAllArtists().ToArray());
			// Hides the notice shown by labeliTunes_Click while the wrapper started.
			labelStartingiTunes.Visible = false;
			this.Refresh();
		}

		private void labelBackToPSP_MouseEnter(object sender, System.EventArgs e) {
			this.labelBackToPSP.Image = back_hover;
		}

		private void labelBackToPSP_MouseLeave(object sender, System.EventArgs e) {
			this.labelBackToPSP.Image = back;
		}

		/// <summary>
		/// Closes the library view by toggling through labeliTunes_Click. It then sets the flag and
		/// calls the tick directly, so the tree is rebuilt at once instead of up to 5 seconds
		/// later.
		/// </summary>
		private void labelBackToPSP_Click(object sender, System.EventArgs e) {
			labeliTunes_Click(this, new EventArgs());
			this._musicUpdated = true;
			timerMusicUpdateCheck_Tick(this, new EventArgs());
		}

		/// <summary>
		/// A double-click copies like the Copy Selection button. While a copy is running, that
		/// button cancels instead, so a double-click then stops the copy.
		/// </summary>
		private void listBoxArtists_DoubleClick(object sender, System.EventArgs e) {
			if(listBoxArtists.SelectedItems.Count == 0) return;
			labelCopyfromiTunes_Click(this, new EventArgs());
		}

		private void listBoxAlbums_DoubleClick(object sender, System.EventArgs e) {
			if(listBoxAlbums.SelectedItems.Count == 0) return;
			labelCopyfromiTunes_Click(this, new EventArgs());
		}

		private void labelCopyfromiTunes_MouseEnter(object sender, System.EventArgs e) {
			labelCopyfromiTunes.Image = addmusic_hover;
		}

		private void labelCopyfromiTunes_MouseLeave(object sender, System.EventArgs e) {
			labelCopyfromiTunes.Image = addmusic;
		}


		/// <summary>
		/// Both device paths must be set. The tree is built collapsed with the root node selected.
		/// </summary>
		private void initiatePSPMusicLists() {
			if(_pspPath == null || _pspMusicRoot == null) return;
			populateTreeContent(false, "PSP Music");
		}

		/// <summary>
		/// Nodes without a Tag are ignored. Otherwise the track list is refilled from the node's
		/// folder.
		/// </summary>
		private void treeViewPSPMusicFolders_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e) {
			if(e.Node.Tag == null) return;
			this.listViewTracks.Items.Clear();
			string currentPath = (string)e.Node.Tag;
			string replace;
			if(this.treeViewPSPMusicFolders.SelectedNode.Text == "PSP Music") {
				replace = _pspMusicRoot;
			} else {
				replace = _pspMusicRoot+this.treeViewPSPMusicFolders.SelectedNode.Text+"\\";
			}
			listFileContent(currentPath, replace);
			// For the root node Parent is null, which differs from TopNode, so the item is
			// enabled. A child whose parent is the visible top node disables it.
			// contextMenuTrackList_Popup recomputes this each time the menu opens.
			this.menuItemCreateFolder.Enabled = (this.treeViewPSPMusicFolders.SelectedNode.Parent != this.treeViewPSPMusicFolders.TopNode);
		}

		/// <summary>
		/// A folder item rebuilds the tree expanded and selects the child node with the same name,
		/// which lists that folder. A file item plays only when the play button is visible, that
		/// is, when a player exists.
		/// </summary>
		private void listViewTracks_DoubleClick(object sender, System.EventArgs e) {
			if(listViewTracks.SelectedItems.Count <= 0) return;
			string fpath = (string)listViewTracks.SelectedItems[0].Tag;
			// Tag holds the full path, so the disk decides whether an item is a folder.
			if(Directory.Exists(fpath)) {
				this.populateTreeContent(true, this.listViewTracks.SelectedItems[0].Text);
			} else {
				if(this.labelPlayButton.Visible) {
					menuItemPlay_Click(this, new EventArgs());
					this.labelPlayButton.Image = pause;
				}
			}

		}

		/// <summary>
		/// The root path lists both music folders merged; any other path lists just itself. Folders
		/// come first with image 0, then files with image 1 and a size column.
		/// </summary>
		private void listFileContent(string path, string replace) {
			ArrayList paths = new ArrayList();
			// Strings compare by value, so this matches the root node's Tag, which holds the same
			// "PSP\MUSIC" path.
			if(path == (string)_pspMusicPaths[0]) {
				paths = _pspMusicPaths;
			} else {
				paths.Add(path);
			}
			this.listViewTracks.Items.Clear();
			foreach(string p in paths) {
				string root = p;
				// Nothing in this method catches exceptions, so a folder that no longer exists
				// throws here.
				string[] dirs = Directory.GetDirectories(p);
				foreach(string d in dirs) {
					// The display name is the file or folder name. For example, "X:\PSP\MUSIC\Song.mp3"
					// shows as "Song.mp3" before the extension is cut.
					string showName = Path.GetFileName(d);
					ListViewItem lvi = new ListViewItem(showName, 0);
					lvi.Tag = d;
					listViewTracks.Items.Add(lvi);
				}

				string[] files = Directory.GetFiles(p);
				foreach(string f in files) {
					string showName = Path.GetFileName(f);
					int extIndex = showName.LastIndexOf(".");
					// "Song.mp3" shows as "Song". A name without a dot is shown unchanged.
					if(extIndex >= 0) showName = showName.Substring(0,extIndex);
					// The array has one entry per column: the name, then the formatted size.
					string[] show = new string[this.listViewTracks.Columns.Count];
					show[0] = showName;
					FileInfo fi = new FileInfo(f);
					show[1] = Utilities.formatFileSize((ulong)fi.Length);
					ListViewItem lvi = new ListViewItem(show);
					lvi.Tag = f;
					lvi.ImageIndex = 1;
					listViewTracks.Items.Add(lvi);
				}
			}
			// Items.Clear removed the selection, so Delete is disabled until an item is selected
			// again.
			labelDelete.Enabled = false;
			// The name column takes the width left after the size column and a 10-pixel margin.
			this.listViewTracks.Columns[0].Width = this.listViewTracks.Width-this.listViewTracks.Columns[1].Width-10;
		}

		/// <summary>
		/// Enables the button panels and rebuilds the tree as one root node with one child for each
		/// direct subfolder of each music path. Children from both paths sit side by side under the
		/// root. The node named selected is then selected, or the root when none matches.
		/// </summary>
		private void populateTreeContent(bool expanded, string selected) {
			paneliTunesControls.Enabled = true;
			panelPlayControls.Enabled	= true;
			treeViewPSPMusicFolders.Nodes.Clear();
			TreeNode root	= new TreeNode();
			root.Text		= "PSP Music";
			root.Tag		= _pspMusicRoot;
			root.ImageIndex = 0;
			root.SelectedImageIndex = 5;
			// Without a music root the tree stays empty, even though the panels above were already
			// enabled.
			if(_pspMusicRoot == null) return;
			// An unreadable music path is skipped by the empty catch, and the other path is still
			// listed.
			foreach(string path in _pspMusicPaths) {
				try {
					string[] folders	= Directory.GetDirectories(path);
					foreach(string folder in folders) {
						TreeNode child	= new TreeNode(Path.GetFileName(folder));
						child.Tag = folder;
						child.ImageIndex = 0;
						child.SelectedImageIndex = 5;
						root.Nodes.Add(child);
					}
				} catch(Exception) { }
			}
			this.listViewTracks.Columns[0].Width = this.listViewTracks.Width-15;
			treeViewPSPMusicFolders.Nodes.Add(root);
			// Setting SelectedNode raises AfterSelect, which lists the root folder. A child
			// selected below lists again.
			treeViewPSPMusicFolders.SelectedNode = root;
			if(expanded) treeViewPSPMusicFolders.Nodes[0].Expand();
			if(selected == "PSP Music") {
				treeViewPSPMusicFolders.SelectedNode = treeViewPSPMusicFolders.Nodes[0];
			} else {
				// The first child with matching text wins. If none matches, for example after a
				// rename, the root stays selected.
				foreach(TreeNode tn in treeViewPSPMusicFolders.Nodes[0].Nodes) {
					if(tn.Text == selected) {
						treeViewPSPMusicFolders.SelectedNode = tn;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Runs every 5 seconds once initiateMusicControl has enabled the timer. Work happens only
		/// when the flag is set, and the flag is cleared first.
		/// </summary>
		private void timerMusicUpdateCheck_Tick(object sender, System.EventArgs e) {
			if(_musicUpdated) {
				_musicUpdated = false;
                if(treeViewPSPMusicFolders.Nodes.Count > 0) {
					// The rebuild keeps the root's expanded state and reselects the current node
					// by name.
					populateTreeContent(treeViewPSPMusicFolders.Nodes[0].IsExpanded, treeViewPSPMusicFolders.SelectedNode.Text);
				} else {
					// After pspDisconnected the tree is empty. This tries an initial build, which
					// returns early until a device path is set again.
					initiatePSPMusicLists();
				}
			}
		}

		/// <summary>
		/// Every item, separators included, is enabled only when a track is selected.
		/// </summary>
		private void contextMenuTrackList_Popup(object sender, System.EventArgs e) {
			foreach(MenuItem mi in contextMenuTrackList.MenuItems) {
				mi.Enabled = listViewTracks.SelectedItems.Count > 0;
			}
			// Create Folder is then enabled exactly when the selected node is the visible top
			// node, whether or not a track is selected.
			if(treeViewPSPMusicFolders.SelectedNode != null && treeViewPSPMusicFolders.SelectedNode == treeViewPSPMusicFolders.TopNode) {
				menuItemCreateFolder.Enabled = true;
			} else {
				menuItemCreateFolder.Enabled = false;
			}
		}

		private void menuItemDelete_Click(object sender, System.EventArgs e) {
			handleListTrackItemDelete();
		}

		private void listViewTracks_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e) {
			if(e.KeyCode == Keys.Delete) {
				handleListTrackItemDelete();
			}
		}

		/// <summary>
		/// Deletes every selected item from disk: folders recursively, files directly. If the
		/// player is playing or paused on a file about to be deleted, the playlist is cleared,
		/// playback stops and the now-playing panel hides first. Afterwards the tree is rebuilt.
		/// </summary>
		private void handleListTrackItemDelete() {
			if(this.listViewTracks.SelectedItems.Count <= 0) return;
			string currentMusic = "";
			if(mediaplayer != null)
				if(this.mediaplayer.IsPlaying())
					currentMusic = this.mediaplayer.getCurrentlyPlayingPath();
			string cur = "";
			string[] subFiles;
			foreach(ListViewItem lvi in listViewTracks.SelectedItems) {
				cur = (string)lvi.Tag;
				if(Directory.Exists(cur)) {
					if(mediaplayer != null) {
						if(this.mediaplayer.IsPlaying() || this.mediaplayer.IsPaused()) {
							// Only files directly inside the folder are compared with the playing
							// path, not files in its subfolders.
							subFiles = Directory.GetFiles(cur);
							foreach(string sf in subFiles) {
								if(mediaplayer.getCurrentlyPlayingPath() == sf) {
									this.mediaplayer.ClearPlayList();
									mediaplayer.Stop();
									this.labelPlayButton.Image = this.play;
									this.panelCurrentlyPlaying.Visible = false;
								}
							}
						}
					}
					// Recursive delete. Errors are not caught here and stop the loop.
					Directory.Delete(cur, true);
				} else {
					if(mediaplayer != null) {
						if(this.mediaplayer.IsPlaying() || this.mediaplayer.IsPaused()) {
							if(mediaplayer.getCurrentlyPlayingPath() == cur) {
								this.mediaplayer.ClearPlayList();
								mediaplayer.Stop();
								this.labelPlayButton.Image = this.play;
								this.panelCurrentlyPlaying.Visible = false;
							}
						}
					}
					System.IO.File.Delete(cur);
				}
			}
			cur = (string)treeViewPSPMusicFolders.SelectedNode.Tag;
			// The rebuild keeps the expanded state and reselects the current node by name, which
			// lists its contents again.
			populateTreeContent(treeViewPSPMusicFolders.Nodes[0].IsExpanded, treeViewPSPMusicFolders.SelectedNode.Text);
		}

		/// <summary>
		/// BeginEdit raises BeforeLabelEdit, which captures the same text again. The capture here
		/// also covers that path.
		/// </summary>
		private void menuItemRename_Click(object sender, System.EventArgs e) {
			if(listViewTracks.SelectedItems.Count <= 0) return;
			_preEditText = listViewTracks.SelectedItems[0].Text;
			listViewTracks.SelectedItems[0].BeginEdit();
		}

		/// <summary>
		/// LabelEdit is on, so edits can also start without the menu. This handler is then the only
		/// place the old text is captured.
		/// </summary>
		private void listViewTracks_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e) {
			if(listViewTracks.SelectedItems.Count <= 0) return;
			_preEditText = listViewTracks.SelectedItems[0].Text;
		}

		/// <summary>
		/// A null Label means the edit was cancelled. The new path replaces the old display text
		/// inside the file name. For a file the display text has no extension, so the extension
		/// survives: "...\Old.mp3" renamed to "New" gives "...\New.mp3".
		/// </summary>
		private void listViewTracks_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e) {
			if(e.Label == null) return;
			// A name that cannot be a file name is refused, and the old one stays.
			if(e.Label.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
				e.CancelEdit = true;
				return;
			}
			string text = e.Label;
			// The rename acts on the first selected item, which is the one being edited when a
			// single item is selected.
			string path = (string)listViewTracks.SelectedItems[0].Tag;
			// Replace acts on every occurrence of the old text in the file name. "Live Live.mp3"
			// with old text "Live" renamed to "Studio" gives "Studio Studio.mp3".
			string npath = Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(path).Replace(_preEditText, text));
			// A case-only change such as "song" to "Song" is skipped: the paths compare equal
			// ignoring case, so nothing is moved.
			if(path.ToLower() == npath.ToLower()) return;
			if(Directory.Exists(path)) {
                if(path != npath) {
					Directory.Move(path, npath);
					// The renamed folder's old name no longer exists, so the root is reselected.
					populateTreeContent(treeViewPSPMusicFolders.Nodes[0].IsExpanded, "PSP Music");
				}
			} else if(System.IO.File.Exists(path)) {
                if(path != npath) {
					System.IO.File.Move(path, npath);
					populateTreeContent(treeViewPSPMusicFolders.Nodes[0].IsExpanded, treeViewPSPMusicFolders.SelectedNode.Text);
				}
			}
			populateTreeContent(treeViewPSPMusicFolders.Nodes[0].IsExpanded, treeViewPSPMusicFolders.SelectedNode.Text);
		}

		/// <summary>
		/// A paused player resumes. Otherwise the current list selection becomes a new queue, and
		/// SkipNext advances into it.
		/// </summary>
		private void playMusic() {
			if(mediaplayer == null) return;
			this.panelCurrentlyPlaying.Visible = true;
			this.panelCurrentlyPlaying.BringToFront();
			// Resume applies only to a paused player. A stopped player always gets a fresh queue.
			if(mediaplayer.IsPaused()) {
				mediaplayer.Play();
                labelPlayButton.Image = pause;
			} else {
                // The queue is passed by ref to setPlayList.
                Queue q = createMusicSelection();
				mediaplayer.setPlayList(ref q);
				mediaplayer.SkipNext();
			}
		}

		/// <summary>
		/// No selection queues every item. One selection queues that item and everything after it.
		/// Several selections queue exactly those. For 5 items with only index 2 selected, items 2,
		/// 3 and 4 are queued.
		/// </summary>
		private Queue createMusicSelection() {
			Queue q = new Queue();
			ArrayList items = new ArrayList();
			if(this.listViewTracks.SelectedItems.Count == 0) {
				items.AddRange(this.listViewTracks.Items);
            } else {
				if(this.listViewTracks.SelectedItems.Count == 1) {
					for(int i=this.listViewTracks.SelectedIndices[0]; i<this.listViewTracks.Items.Count; i++) {
						items.Add(this.listViewTracks.Items[i]);
					}
				} else {
					items.AddRange(this.listViewTracks.SelectedItems);
				}
			}
			foreach(ListViewItem lvi in items) {
				string path = (string)lvi.Tag;
				// Folders expand to their direct files in GetFiles order, with no extension
				// filtering.
				if(Directory.Exists(path)) {
					Queue subQ = new Queue(Directory.GetFiles(path));
					foreach(string subfile in subQ) {
						q.Enqueue(getMovieItemFromFile(subfile));
					}
				} else {
					q.Enqueue(getMovieItemFromFile(path));
				}
			}
			return q;
		}

		/// <summary>
		/// The display name is the file name without its extension. For example, "X:\MUSIC\a.b.mp3"
		/// gives "a.b". A name starting with its only dot keeps that dot, and a path without a
		/// separator gives an empty name.
		/// </summary>
		private SMovieItem getMovieItemFromFile(string path) {
			int start = path.LastIndexOf(Path.DirectorySeparatorChar)+1;
			string name = "";
			if(start > 0) 
				name = path.Substring(start, path.Length-start);
			int ext = name.LastIndexOf(".");
			if(ext > 0) name = name.Substring(0, ext);
			SMovieItem mi = new SMovieItem("", name, path);

			return mi;
		}

		/// <summary>
		/// Stopping first means playMusic never takes its resume branch, so the selection always
		/// builds a new queue. Any exception from the player is swallowed.
		/// </summary>
		private void menuItemPlay_Click(object sender, System.EventArgs e) {
			if(mediaplayer == null) return;
			try {
				mediaplayer.Stop();
				cmovableProgressbar1.Enabled = true;
				playMusic();
			}catch(Exception) {
			}
		}

		/// <summary>
		/// The slider shares units with OnTimeProgressEvent, which sets its MaximumPosition from
		/// totalTime.
		/// </summary>
		private void cmovableProgressbar1_OnSliderPositionMovedEvent(object sender, SliderPositionMovedEventArgs spmea) {
			if(mediaplayer == null) return;
			mediaplayer.setTrackTime(spmea.Position);
		}

		/// <summary>
		/// playnow is true when the player's current track name matches an item in the list now
		/// shown.
		/// </summary>
		private void labelPlayButton_Click(object sender, System.EventArgs e) {
			if(mediaplayer == null) return;
			bool playnow = false;
			// Item text has no extension, and the player's name comes from getMovieItemFromFile,
			// which also strips it, so the two can match.
			if(mediaplayer.IsPlaying() || mediaplayer.IsPaused()) {
				foreach(ListViewItem lvi in listViewTracks.Items) {
					if(lvi.Text == mediaplayer.getCurrentlyPlayingName()) {
						playnow = true;
						break;
					}
				}
			}
			// A stopped player, or a paused one whose track is not in this list, starts over from
			// the current selection. A playing player always pauses, and a paused track that is in
			// the list resumes.
			if(!playnow && (!mediaplayer.IsPlaying() || mediaplayer.IsPaused())) {
                mediaplayer.Stop();
                mediaplayer.ClearPlayList();
				cmovableProgressbar1.Enabled = true;
				labelPlayButton.Image = this.pause_hover;
				playMusic();
            } else if(mediaplayer.IsPlaying()) {
				// Pausing disables the slider so it cannot seek a paused track.
				cmovableProgressbar1.Enabled = false;
				labelPlayButton.Image = this.play_hover;
				mediaplayer.Pause();
            } else {
				// Reached only when paused on a track in this list. playMusic then takes its
				// resume branch.
				cmovableProgressbar1.Enabled = true;
				labelPlayButton.Image = this.pause_hover;
				playMusic();
			}
		}

		private void clearSpeaker() {
			foreach(ListViewItem lvi in listViewTracks.Items) {
				if(lvi.ImageIndex == 4) lvi.ImageIndex = 1;
			}
		}

		/// <summary>
		/// A paused or stopped player shows the play image and a playing one shows pause, matching
		/// what a click will do.
		/// </summary>
		private void labelPlayButton_MouseEnter(object sender, System.EventArgs e) {
			if(mediaplayer == null) return;
			if(mediaplayer.IsPlaying()) labelPlayButton.Image = pause_hover;
			if(mediaplayer.IsPaused()) labelPlayButton.Image = play_hover;
			if(!mediaplayer.IsPlaying() && !mediaplayer.IsPaused()) 
				labelPlayButton.Image = play_hover;
		}

		private void labelPlayButton_MouseLeave(object sender, System.EventArgs e) {
			if(mediaplayer == null) return;
			if(mediaplayer.IsPlaying()) labelPlayButton.Image = pause;
			if(mediaplayer.IsPaused()) labelPlayButton.Image = play;
			if(!mediaplayer.IsPlaying() && !mediaplayer.IsPaused()) 
				labelPlayButton.Image = play;
        }

		private void labelButtonNext_MouseEnter(object sender, System.EventArgs e) {
			labelButtonNext.Image = next_hover;
		}

		private void labelButtonNext_MouseLeave(object sender, System.EventArgs e) {
			labelButtonNext.Image = next;
		}

		/// <summary>
		/// Advances the player's queue.
		/// </summary>
		private void labelButtonNext_Click(object sender, System.EventArgs e) {
			if(mediaplayer == null) return;
			mediaplayer.SkipNext();
		}

		/// <summary>
		/// The folder is always created directly under the music root, whatever node is selected.
		/// Cancel does nothing. OK with an empty or null name skips creation but still rebuilds the
		/// tree.
		/// </summary>
		private void menuItemCreateFolder_Click(object sender, System.EventArgs e) {
			AddDirectory cad = new AddDirectory();
			cad.StartPosition = FormStartPosition.CenterParent;
			if(cad.ShowDialog() == DialogResult.OK) {
				// The name is used as typed, with no character checks here.
				if(cad.newFolderName != null && cad.newFolderName != "") {
					Directory.CreateDirectory(_pspMusicRoot + "\\" + cad.newFolderName);
				}
				populateTreeContent(treeViewPSPMusicFolders.Nodes[0].IsExpanded, treeViewPSPMusicFolders.SelectedNode.Text);
			}
		}

		/// <summary>
		/// Builds one queue of s_mhltData from files and folders. A folder contributes its direct
		/// files with the five music extensions and targets the music root. A file targets
		/// destination. root and folder hold one value for the whole batch: the last source sets
		/// root, and folder keeps the last folder source's name, or null if there was none.
		/// </summary>
		private void copyMusictoPSP(ref ArrayList srcPaths, string destination) {
            Queue q = new Queue();
			string folder = null;
			string root = null;
			foreach(string src in srcPaths) {
				if(Directory.Exists(src)) {
					string[] files = Directory.GetFiles(src);
					// "D:\Music\Album\" is trimmed to "D:\Music\Album" and then gives "Album".
					// Trim also removes leading backslashes.
					folder = src.Trim('\\');
					folder = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar));
					root = _pspMusicRoot;
					foreach(string file in files) {
						// testFile runs from the last separator to the end, for example
						// "\Song.MP3", and is lowercased before the extension test.
						string testFile = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar),file.Length - file.LastIndexOf(Path.DirectorySeparatorChar));
						if(testFile.ToLower().EndsWith(".mp3") || testFile.ToLower().EndsWith(".m4a") || testFile.ToLower().EndsWith(".ogg") || testFile.ToLower().EndsWith(".wav") || testFile.ToLower().EndsWith(".wma")) {
							s_mhltData tohandle = new s_mhltData();
							tohandle.path = file;
							// The name lies between the last backslash and the last dot.
							// "D:\Music\Album\Song.mp3" gives "Song".
							tohandle.track_name = file.Substring(file.LastIndexOf("\\")+1, file.LastIndexOf(".")-file.LastIndexOf("\\")-1);
							q.Enqueue(tohandle);
						}
					}
				} else {
					// A single file is queued with no extension check, so files picked under "All
					// Files" are copied too.
					s_mhltData tohandle = new s_mhltData();
					root = destination;
					tohandle.path = src;
					tohandle.track_name = Path.GetFileNameWithoutExtension(src);
					q.Enqueue(tohandle);
				}
			}
			// In demo mode a batch larger than the quota is refused whole, CDemoForm is shown, and
			// nothing is copied. With a quota of 10, a 12-file batch is refused, while an 8-file
			// batch leaves 2 and stores 40.
			if(_isDemo) {
				if(q.Count > _currentCopyQuota) {
					CDemoForm cdf = new CDemoForm();
					cdf.StartPosition = FormStartPosition.CenterParent;
					cdf.ShowDialog();
					return;
				}

				// The charge is made when the batch is queued, before any file is copied.
				this._currentCopyQuota -= q.Count;
				if(this._currentCopyQuota < 0) _currentCopyQuota = 0;
				CRegEntry.setKeyValue("mc_cnt", (_currentCopyQuota+ REG_OFFSET));
			}
			// The new job replaces _ctpsp. Its three events are handled by the device-copy
			// handlers below, through the same Invoke pattern.
			_ctpsp = new CopyThread(q, root, folder);
			_ctpsp.OnAllCopyingComplete += new AllCopyCompleteEventHandler(_ctpsp_OnAllCopyingComplete);
			_ctpsp.OnCopyTrackComplete += new CopyTrackCompleteEventHandler(_ctpsp_OnCopyTrackComplete);
			_ctpsp.OnCopyTrackStart += new CopyTrackStartedEventHandler(_ctpsp_OnCopyTrackStart);
			// The copy runs on its own BelowNormal thread, and this method returns immediately.
			_copyThreadPSP = new Thread(new ThreadStart(_ctpsp.CopyTracks));
			_copyThreadPSP.Priority = ThreadPriority.BelowNormal;
			_copyThreadPSP.Name = "iPodCopy_copyThread";
			_copyThreadPSP.Start();
		}

		private void labelAddMusic_MouseEnter(object sender, System.EventArgs e) {
			labelAddMusic.Image = addmusic_hover;
		}

		private void labelAddMusic_MouseLeave(object sender, System.EventArgs e) {
			labelAddMusic.Image = addmusic;
		}

		/// <summary>
		/// Hover images change only while the button is enabled, so a disabled button keeps its
		/// normal image.
		/// </summary>
		private void labelDelete_MouseEnter(object sender, System.EventArgs e) {
			if(this.labelDelete.Enabled) {
				this.labelDelete.Image = delete_hover;
			}
		}

		private void labelDelete_MouseLeave(object sender, System.EventArgs e) {
			if(this.labelDelete.Enabled) {
				this.labelDelete.Image = delete;
			}
		}

		private void labelAddFolder_MouseEnter(object sender, System.EventArgs e) {
			if(this.labelAddFolder.Enabled) {
				this.labelAddFolder.Image = addfolder_hover;
			}
		}

		private void labelAddFolder_MouseLeave(object sender, System.EventArgs e) {
			if(this.labelAddFolder.Enabled) {
				this.labelAddFolder.Image = addfolder;
			}
		}

		private void labelCreateFolder_Click(object sender, System.EventArgs e) {
			menuItemCreateFolder_Click(this, new EventArgs());
		}

		private void labelCreateFolder_MouseEnter(object sender, System.EventArgs e) {
			labelCreateFolder.Image = createfolder_hover;
		}

		private void labelCreateFolder_MouseLeave(object sender, System.EventArgs e) {
			labelCreateFolder.Image = createfolder;
		}

		private void listViewTracks_SelectedIndexChanged(object sender, EventArgs e) {
			if(listViewTracks.SelectedItems.Count > 0) {
				labelDelete.Enabled = true;
			} else {
				labelDelete.Enabled = false;
			}
		}

		/// <summary>
		/// The new folder takes the selected folder's last path segment. It is refused if a child
		/// of the selected node already has that name. It is also refused when no top-level file
		/// has a music extension.
		/// </summary>
		private void labelAddFolder_Click(object sender, System.EventArgs e) {
			// The browser starts in the user's My Music folder.
			folderBrowserDialog1.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
			if(folderBrowserDialog1.ShowDialog() == DialogResult.OK) {
				// "D:\Music\Album\" gives "Album", the name compared with existing nodes.
				string folder = Path.GetFileName(folderBrowserDialog1.SelectedPath.TrimEnd('\\', Path.DirectorySeparatorChar));
				TreeNode tn = treeViewPSPMusicFolders.SelectedNode;
				if(tn != null) {
					// Only direct children of the selected node are checked, which are all the
					// folders when the root is selected.
					foreach(TreeNode targetTN in tn.Nodes) {
						if(targetTN.Text == folder) {
							MessageBox.Show("A folder of this name already exists on your PSP. Please select a different folder.", "Folder allready exists", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							return;
						}
					}
				}

				ArrayList sel = new ArrayList();
				sel.Add(folderBrowserDialog1.SelectedPath);
				bool hasMusic = false;
                if(Directory.Exists(folderBrowserDialog1.SelectedPath)) {
					string[] files = Directory.GetFiles(folderBrowserDialog1.SelectedPath);
					foreach(string file in files) {
						if(System.IO.File.Exists(file)) {
							if(file.ToLower().EndsWith(".mp3") || file.ToLower().EndsWith(".m4a") || file.ToLower().EndsWith(".ogg") || file.ToLower().EndsWith(".wav") || file.ToLower().EndsWith(".wma")) {
								hasMusic = true;
								break;
							}
						}
					}
                }
				if(!hasMusic) {
					MessageBox.Show("Selected Directory does not contain any suitable music files for use on your PSP.\r\nPlease try another one.", "No music detected", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				// copyMusictoPSP sends folder sources to the music root, whatever the Tag passed
				// here.
				copyMusictoPSP(ref sel, (string)treeViewPSPMusicFolders.SelectedNode.Tag);
			}
		}

		private void labelDelete_Click(object sender, System.EventArgs e) {
			menuItemDelete_Click(this, new EventArgs());
		}

		/// <summary>
		/// Picked files go to the selected node's folder. populateTreeContent always selects a node
		/// once the tree is built.
		/// </summary>
		private void labelAddMusic_Click(object sender, System.EventArgs e) {
			if(openFileDialog1.ShowDialog(this) == DialogResult.OK) {
				string[] sel = openFileDialog1.FileNames;
				ArrayList selection = new ArrayList(sel);
				copyMusictoPSP(ref selection, (string)treeViewPSPMusicFolders.SelectedNode.Tag);
			}
		}

		#region PSP CopyThread Event Handling
		private void _ctpsp_OnAllCopyingComplete(object sender, CopyEventArgs cea) {
			_ctpsp_OnAllCopyingComplete_THRDSAFE();
		}

		/// <summary>
		/// Runs on the UI thread after the whole device batch. It shows the now-playing panel
		/// again, deletes drag-move sources, hides the progress and relists the selected folder.
		/// </summary>
		private void _ctpsp_OnAllCopyingComplete_THRDSAFE() {
			if(this.InvokeRequired == true) {
				try {
					CallBackThreadSafe cbts = new CallBackThreadSafe(_ctpsp_OnAllCopyingComplete_THRDSAFE);
					this.Invoke(cbts);
				} catch(System.Exception) {}
			} else {
				// Brings back the panel that _ctpsp_OnCopyTrackStart hid, if something is still
				// playing or paused.
				if(mediaplayer != null) {
					if(mediaplayer.IsPlaying() || mediaplayer.IsPaused()) {
						panelCurrentlyPlaying.Visible = true;
					}
				}
				// Sources of a drag-move are deleted only after the whole copy batch has finished,
				// and only those whose copy landed. Each deleted file adds one back to the in-memory
				// quota.
				foreach(string file in _pathsToDelete) {
					if(!_ctpsp.copiedSources.Contains(file)) continue;
					_currentCopyQuota++;
					System.IO.File.Delete(file);
				}
				_pathsToDelete.Clear();
				// The bar is reset so the next batch starts from zero.
				this.panelCopyToPSPProgress.Visible = false;
				progressBarCopy.Value = 0;
				string replace;
				if(treeViewPSPMusicFolders.SelectedNode == null || treeViewPSPMusicFolders.SelectedNode.Text == "PSP Music") {
					replace = _pspMusicRoot;
				} else {
					replace = _pspMusicRoot+treeViewPSPMusicFolders.SelectedNode.Text+"\\";
				}
				// The listing is refreshed at once. The tree waits for the next 5-second tick, set
				// up by the flag below.
				if(treeViewPSPMusicFolders.SelectedNode != null) listFileContent((string)treeViewPSPMusicFolders.SelectedNode.Tag, replace);
				_musicUpdated = true;
			}
		}

		private void _ctpsp_OnCopyTrackComplete(object sender, CopyEventArgs cea) {
			_ctpsp_OnCopyTrackComplete_THRDSAFE();
		}

		/// <summary>
		/// Only the demo label is refreshed per track, through the one-second timer.
		/// </summary>
		private void _ctpsp_OnCopyTrackComplete_THRDSAFE() {
			if(this.InvokeRequired == true) {
				try {
					CallBackThreadSafe cbts = new CallBackThreadSafe(_ctpsp_OnCopyTrackComplete_THRDSAFE);
					this.Invoke(cbts);
				} catch(System.Exception) {}
			} else {
				if(_isDemo) updateDemoCount();
			}
		}

		private void _ctpsp_OnCopyTrackStart(object sender, CopyEventArgs cea) {
			_ctpsp_OnCopyTrackStart_THRDSAFE(cea);
		}

		/// <summary>
		/// The copy progress takes the now-playing panel's place. Track 2 of 7 shows "Copying track
		/// 2 of 7 to PSP".
		/// </summary>
		private void _ctpsp_OnCopyTrackStart_THRDSAFE(CopyEventArgs cea) {
			if(this.InvokeRequired == true) {
				try {
					CallBackThreadSafeWithCCE cbts = new CallBackThreadSafeWithCCE(_ctpsp_OnCopyTrackStart_THRDSAFE);
					this.Invoke(cbts, new object[]{cea});
				} catch(System.Exception) {}
			} else {
				this.panelCurrentlyPlaying.Visible = false;
				this.panelCopyToPSPProgress.Visible = true;
				this.panelCopyToPSPProgress.BringToFront();
				this.labelCopyToPSPProgress.Text = "Copying track "+cea.TrackNumber+" of "+cea.TotalTracks+" to PSP";
				progressBarCopy.Minimum = 0;
				// Maximum is set before Value so the new Value stays in range.
				progressBarCopy.Maximum = cea.TotalTracks;
				progressBarCopy.Value = cea.TrackNumber;
				this.Refresh();
			}
		}
		#endregion

		/// <summary>
		/// The name column fills the list width left after the size column.
		/// </summary>
		private void PSPFMusicControl_Resize(object sender, System.EventArgs e) {
			listViewTracks.Columns[0].Width = listViewTracks.Width-listViewTracks.Columns[1].Width;
			// Sources and albums each take a third of the width, and artists fill the rest through
			// Dock Fill. A width of 900 gives 300 pixels each.
			panelSources.Width = this.Width / 3;
			panelAlbums.Width = this.Width / 3;
    }

		#region MediaPlayer Stuff

		private void mediaplayer_OnPlayListCompleteEvent(object sender, EventArgs e) {
            panelCurrentlyPlaying.Visible = false;
		}

		/// <summary>
		/// Moves the slider, shows the track name and marks the matching list item with the speaker
		/// image 4. Every other item is reset to the folder or file image by checking the disk on
		/// each event.
		/// </summary>
		private void mediaplayer_OnTimeProgressEvent(object sender, int newTime, int totalTime, SMovieItem mi) {
			cmovableProgressbar1.MaximumPosition	= totalTime;
			cmovableProgressbar1.CurrentPosition	= newTime;
			labelCurrentlyPlaying.Text		= mi.Name;
			// Matching is by display text, so all items whose name equals the current track's are
			// marked.
			foreach(ListViewItem lvi in this.listViewTracks.Items) {
				if(lvi.Text == mi.Name) {
					lvi.ImageIndex = 4;
				} else {
					//Crude icon grabber...
					lvi.ImageIndex = Directory.Exists((string)lvi.Tag) ? 0 : 1;
				}
			}
		}

		/// <summary>
		/// On track end every item is reset to the folder or file image.
		/// </summary>
		private void mediaplayer_OnTrackCompleteEvent(object sender, bool status) {
			foreach(ListViewItem lvi in this.listViewTracks.Items) {
				lvi.ImageIndex = Directory.Exists((string)lvi.Tag) ? 0 : 1;
			}
		}

		private void tabControlMusicOperation_TabIndexChanged(object sender, System.EventArgs e) {
		
		}

		private void tabControlMusicOperation_Click(object sender, System.EventArgs e) {
		
		}
		#endregion

		/// <summary>
		/// Toggles between the device view and the library view. The wrapper is created on the
		/// first opening only, and later openings return after the toggle. If it reports nothing
		/// installed, a notice panel replaces the library panels.
		/// </summary>
		private void labeliTunes_Click(object sender, System.EventArgs e) {
			this.paneliTunes.Visible		= !this.paneliTunes.Visible;
			this.panelMusicOnPSP.Visible	= !this.panelMusicOnPSP.Visible;
			if(this.paneliTunes.Visible) {
				labeliTunes.Image = itunes_hover;
				this.panelNoniTunesControls.Visible = false;
				// A wrapper created on an earlier opening is reused, even one that reported
				// nothing installed.
				if(_iTunes != null) return;
				labelStartingiTunes.Visible = true;
				this.Refresh();
				#region iTunes prep.
				_iTunes = new iTunesWrapper();
				
				// _iTunes stays set here, so the notice panel stays on later openings and the
				// wrapper is not created again.
				if(_iTunes == null || !_iTunes.IsiTunesInstalled) {
					this.panelNoiTunes.Visible = true;
					this.panelNoiTunes.BringToFront();
					paneliTunesControls.Visible	= false;
					panelAlbums.Visible			= false;
					panelArtists.Visible		= false;
					panelSources.Visible		= false;
					this.Refresh();
					return ;
				}
				// Later changes reported by the wrapper refresh the lists through
				// _iTunes_OniTunesUpdated.
				_iTunes.OniTunesUpdated += new EventHandler(_iTunes_OniTunesUpdated);
				populateiTunesLists();
				#endregion
			} else {
				labeliTunes.Image = itunes;
				this.panelNoniTunesControls.Visible = true;
			}
		}

		private void labeliTunes_MouseEnter(object sender, System.EventArgs e) {
			labeliTunes.Image = itunes_hover;
		}

		private void labeliTunes_MouseLeave(object sender, System.EventArgs e) {
			labeliTunes.Image = itunes;
		}

		/// <summary>
		/// While a copy is running, the button cancels it. Otherwise it queues the current
		/// selection and copies it on a background thread into a subfolder of the music root.
		/// </summary>
		private void labelCopyfromiTunes_Click(object sender, System.EventArgs e) {

			// The cancel only sets a flag on the job; the copy thread acts on it.
			if(_ct != null && _ct.tracksToCopy != 0) {
				//Cancel mode
				_ct.StopCopyAbort = true;
				return;
			}

			if(listViewSource.SelectedItems.Count <= 0) return;
			string destination = _pspMusicRoot;
			string folder = "";
			Queue q = new Queue();
			// A playlist copies its content into a folder named after it. Under Library with no
			// album selected, the first selected artist, or with no artist the whole library, is
			// copied. Otherwise the first selected album is copied. The whole library uses a null
			// folder.
			if(!listViewSource.SelectedIndices.Contains(0)) {
				q = _iTunes.getPlaylistContent(listViewSource.SelectedItems[0].Text);
				folder = listViewSource.SelectedItems[0].Text;
			} else if(listBoxAlbums.SelectedItems.Count==0) {
				if(listBoxArtists.SelectedItems.Count > 0) {
					q = _iTunes.getContentByArtist(listBoxArtists.SelectedItem.ToString());
					folder = listBoxArtists.SelectedItem.ToString();
				} else {
					// A null artist asks the wrapper for everything, and a null folder keeps the
					// copy directly in the music root.
					q = _iTunes.getContentByArtist(null);
					folder = null;
				}
			} else {
				// Only the first selected album is copied, even when several are selected.
				q = _iTunes.getContentByAlbum(listBoxAlbums.SelectedItem.ToString());
				folder = listBoxAlbums.SelectedItem.ToString();
			}

			if(q == null || q.Count == 0) return;
			// Same all-or-nothing demo rule as in copyMusictoPSP, charged before copying starts.
			if(_isDemo) {
				if(q.Count > _currentCopyQuota) {
					CDemoForm cdf = new CDemoForm();
					cdf.StartPosition = FormStartPosition.CenterParent;
					cdf.ShowDialog();
					return;
				}
				this._currentCopyQuota -= q.Count;
				if(this._currentCopyQuota < 0) _currentCopyQuota = 0;
				CRegEntry.setKeyValue("mc_cnt", _currentCopyQuota + REG_OFFSET);
			}
			// ct_OnAllCopyingComplete restores the caption.
			labelCopyfromiTunes.Text = "Cancel Copy";
			try {
				// The destination subfolder is created up front. With a null folder the path is
				// the music root itself, which already exists. Any exception in this block is
				// swallowed.
				Directory.CreateDirectory(destination + "\\" + folder);
				_ct = new CopyThread(q, destination, folder);
				this.panelCopyProgress.Visible = true;
				this.Refresh();
				_ct.OnAllCopyingComplete	+= new AllCopyCompleteEventHandler(this.ct_OnAllCopyingComplete);
				_ct.OnCopyTrackComplete		+= new CopyTrackCompleteEventHandler(this.ct_OnCopyTrackComplete);
				_ct.OnCopyTrackStart		+= new CopyTrackStartedEventHandler(this.ct_OnCopyTrackStart);
				// The copy runs on its own BelowNormal thread, and its events come back through
				// the Invoke handlers above.
				_copyThread = new Thread(new ThreadStart(_ct.CopyTracks));
				_copyThread.Priority = ThreadPriority.BelowNormal;
				_copyThread.Name = "iPodCopy_copyThread";
				_copyThread.Start();
			}catch(Exception) {
			}
		}

		/// <summary>
		/// Folders cannot be dragged. A file starts a Move drag that carries the ListViewItem
		/// itself, which the drop handlers recognise by type name.
		/// </summary>
		private void listViewTracks_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e) {
			ListViewItem item = e.Item as ListViewItem;
			if(item == null) return;
			string cur = (string)item.Tag;
			// Tag is the full path, so the disk decides whether the item is a folder.
			if(Directory.Exists(cur)) return;
			this.DoDragDrop(e.Item, DragDropEffects.Move);
		}

		/// <summary>
		/// An internal item is a move; any other data, such as files from the shell, is a copy.
		/// </summary>
		private void listViewTracks_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false)) {
				e.Effect = DragDropEffects.Move;
			} else { 
                e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Shell files are copied into the folder under the pointer, or into the selected folder.
		/// An internal item dropped on a folder item is copied there, and its source is queued for
		/// deletion once the batch completes. Dropping an internal item on a track or on empty
		/// space does nothing.
		/// </summary>
		private void listViewTracks_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			// With the panel disabled there is no device to drop onto.
			if(!this.panelPlayControls.Enabled) return;
			System.Drawing.Point pt = listViewTracks.PointToClient(new Point(e.X, e.Y));
			int nX = pt.X;
			int nY = listViewTracks.PointToClient(new Point(e.Y, e.Y)).Y;
			// The previous drop's pending deletions are discarded.
			_pathsToDelete.Clear();
			ListViewItem target = listViewTracks.GetItemAt(nX, nY);
			IDataObject data = e.Data;
			// GetData returns the file paths for a shell drop, and null otherwise.
			object o = data.GetData(DataFormats.FileDrop);
			if(o != null) {
				ArrayList sources = new ArrayList((Array)o);
				// A drop on a track goes into the selected folder, as a drop on empty space does.
				if(target == null || !Directory.Exists((string)target.Tag)) {
					copyMusictoPSP(ref sources, (string)treeViewPSPMusicFolders.SelectedNode.Tag);
				} else {
					copyMusictoPSP(ref sources, (string)target.Tag);
				}
			} else
            if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false)) {
				// Recovers the dragged ListViewItem, whose Tag is its source path.
				ListViewItem lvi = e.Data.GetData("System.Windows.Forms.ListViewItem", false) as ListViewItem;
				if(lvi != null) {
					ArrayList tohandle = new ArrayList();
					tohandle.Add((string)lvi.Tag);
					// A move needs a folder item as its target.
					if(target == null) return;
					if(!Directory.Exists((string)target.Tag)) return;
					copyMusictoPSP(ref tohandle, (string)target.Tag);
					// The path is queued after the copy has started. It is deleted only when
					// _ctpsp_OnAllCopyingComplete finds it in copiedSources.
					_pathsToDelete.AddRange(tohandle);
				}
		}
		}

		/// <summary>
		/// Same Move-or-Copy rule as the track list.
		/// </summary>
		private void treeViewPSPMusicFolders_DragEnter(object sender, System.Windows.Forms.DragEventArgs e) {
			if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false)) {
				e.Effect = DragDropEffects.Move;
			}  else { 
				e.Effect = DragDropEffects.Copy;
			}
        }

		/// <summary>
		/// Drops onto a folder node. Shell files are copied there. A dragged track is copied and
		/// then queued for deletion, which moves it.
		/// </summary>
		private void treeViewPSPMusicFolders_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
			System.Drawing.Point pt = treeViewPSPMusicFolders.PointToClient(new Point(e.X, e.Y));
			int nX = pt.X;
			int nY = treeViewPSPMusicFolders.PointToClient(new Point(e.Y, e.Y)).Y;
			// Without a device the tree is empty and there is no folder to drop into.
			if(treeViewPSPMusicFolders.Nodes.Count == 0) return;
			_pathsToDelete.Clear();
			// GetNodeAt returns null over empty space.
			TreeNode target = treeViewPSPMusicFolders.GetNodeAt(nX, nY);
			// With no node under the pointer, the root node, that is the music root, is the
			// target.
			if(target == null) target = treeViewPSPMusicFolders.Nodes[0];
			IDataObject data = e.Data;
			object o = data.GetData(DataFormats.FileDrop);
			if(o != null) {
				ArrayList sel = new ArrayList((Array)o);
				copyMusictoPSP(ref sel, (string)target.Tag);
			} else if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false)) {
				// Recovers the dragged track, whose Tag is its source path.
				ListViewItem lvi = e.Data.GetData("System.Windows.Forms.ListViewItem", false) as ListViewItem;
				if(lvi != null) {
					ArrayList toCopy = new ArrayList();
					toCopy.Add((string)lvi.Tag);
					
					copyMusictoPSP(ref toCopy, (string)target.Tag);
					// Queued after the copy starts, and deleted only after the batch completes.
					_pathsToDelete.AddRange(toCopy);
				}
			}
		}

		/// <summary>
		/// Selects the node under the pointer on any button. A right-click therefore changes
		/// SelectedNode before contextMenuStripTreeView_Opening reads it.
		/// </summary>
		private void treeViewPSPMusicFolders_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			TreeNode t = treeViewPSPMusicFolders.GetNodeAt(e.X, e.Y);
			// A press over empty space keeps the current selection.
			if(t != null) treeViewPSPMusicFolders.SelectedNode = t;
		}

		/// <summary>
		/// Subfolders offer only Delete. The root node offers only Add Folder and Create Folder.
		/// </summary>
		private void contextMenuStripTreeView_Opening(object sender, System.ComponentModel.CancelEventArgs e) {
            this.addFolderToolStripMenuItemTreeView.Enabled = false;
			this.createFolderToolStripMenuItemTreeView.Enabled = false;
			this.deleteToolStripMenuItemTreeView.Enabled = false;

			if(this.treeViewPSPMusicFolders.SelectedNode != null) {
                if(this.treeViewPSPMusicFolders.SelectedNode != this.treeViewPSPMusicFolders.Nodes[0]) {
					this.deleteToolStripMenuItemTreeView.Enabled = true;
				} else {
					this.addFolderToolStripMenuItemTreeView.Enabled = true;
					this.createFolderToolStripMenuItemTreeView.Enabled = true;
                }
			}
		}

		/// <summary>
		/// Reuses the Add Folder button's flow, which checks against the selected node's children.
		/// </summary>
		private void addFolderToolStripMenuItemTreeView_Click(object sender, System.EventArgs e) {
			this.labelAddFolder_Click(this, new EventArgs());
		}

		/// <summary>
		/// Reuses the Create Folder flow, which always creates under the music root.
		/// </summary>
		private void createFolderToolStripMenuItemTreeView_Click(object sender, System.EventArgs e) {
			this.labelCreateFolder_Click(this, new EventArgs());
		}

		/// <summary>
		/// The root node is never deleted, however the tree is scrolled. Delete errors are ignored
		/// and the tree is always rebuilt, with the root selected.
		/// </summary>
		private void deleteToolStripMenuItemTreeView_Click(object sender, System.EventArgs e) {
			if(this.treeViewPSPMusicFolders.SelectedNode != null && this.treeViewPSPMusicFolders.SelectedNode != this.treeViewPSPMusicFolders.Nodes[0]) {
                string path = (string)this.treeViewPSPMusicFolders.SelectedNode.Tag;
				if(Directory.Exists(path)) {
					try {
						// Recursive delete of the folder and everything in it.
						Directory.Delete(path, true);
					} catch(Exception) {}
				}
				this.populateTreeContent(this.treeViewPSPMusicFolders.Nodes[0].IsExpanded, this.treeViewPSPMusicFolders.Nodes[0].Text);
			}
		}
	}
}
