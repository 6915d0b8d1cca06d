/*
 * Hosts the borderless main window of a device-management tool: a row of ring buttons chooses
 * which of seven Fill-docked feature panels is brought to the front, and a two-second timer polls
 * for the device's drive. The constructor loads the ring images and runs a licence check that
 * decides demo mode, and only then starts polling. Connection state lives in _pspPath and
 * _pspConnected, and every change to it goes through pspConnect or pspDisconnect, which push it
 * out to the panels. The ring images double as selection state, which is read back when help
 * opens. A custom title bar, drag code and resize grip stand in for the system border, and Main
 * installs handlers that log crashes to a desktop file.
 */
namespace was.pspf {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Diagnostics;
	using System.Reflection;

	/// <summary>
	/// Every ring click handler follows the same order: setAllRingsOff, light one ring, initialise
	/// that panel with the demo flag, BringToFront, then offer the no-device window if nothing is
	/// connected.
	/// </summary>
	public class PSPFeeder : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panelStatusBar;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Panel panelTabs;
		private System.Windows.Forms.PictureBox pictureBoxPhotos;
		private System.Windows.Forms.PictureBox pictureBoxMusic;
		private System.Windows.Forms.PictureBox pictureBoxVideo;
		private System.Windows.Forms.PictureBox pictureBoxGames;
		private System.Windows.Forms.PictureBox pictureBoxInternet;
		private System.Windows.Forms.PictureBox pictureBoxContacts;
		private System.Windows.Forms.Label labelSpaceTop;
		private System.Windows.Forms.Panel panelMainGUI;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBoxClose;
		private System.Windows.Forms.PictureBox pictureBoxMaximize;
		private System.Windows.Forms.PictureBox pictureBoxMinimize;
		/// <summary>
		/// Drive path of the connected device, as returned by findPSP or typed in by hand; set to
		/// null when a disconnect is detected.
		/// </summary>
		private string _pspPath;
		/// <summary>
		/// Each ring has an off and an on bitmap, created once in the constructor.
		/// pictureBoxHelp_Click finds the active panel by comparing image references with the _on
		/// instances, so ring images must always be set from these fields and never from a fresh
		/// Bitmap.
		/// </summary>
		private System.Drawing.Bitmap _photo_off;
		private System.Drawing.Bitmap _photo_on;
		private System.Drawing.Bitmap _music_off;
		private System.Drawing.Bitmap _music_on;
		private System.Drawing.Bitmap _video_off;
		private System.Drawing.Bitmap _video_on;
		private System.Drawing.Bitmap _games_off;
		private System.Drawing.Bitmap _games_on;
		private System.Drawing.Bitmap _internet_off;
		private System.Drawing.Bitmap _internet_on;
		private System.Drawing.Bitmap _contacts_off;
		private System.Drawing.Bitmap _contacts_on;
		private System.Windows.Forms.PictureBox pictureBoxResize;
		/// <summary>
		/// _winMove and _winMoveStart are shared by the title-bar move drag and the resize-grip
		/// drag; each MouseDown overwrites the start point and each MouseUp clears the flag.
		/// </summary>
		private bool _winMove = false;
		private System.Drawing.Point _winMoveStart = new System.Drawing.Point(0, 0);
		private System.Windows.Forms.PictureBox pictureBoxHi;
		private System.Drawing.Bitmap _hi_off;
		private System.Drawing.Bitmap _hi_on;
		private System.Drawing.Bitmap _help_off;
		private System.Drawing.Bitmap _help_on;
		private System.Windows.Forms.PictureBox pictureBoxHelp;
		private System.Windows.Forms.Timer timerPSPConnectionChecker;
		private System.Windows.Forms.ToolTip toolTips;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Lets the timer open the no-device window on its own only once, on the first tick that
		/// finds nothing.
		/// </summary>
		private bool _firstPass = true;
		private System.Windows.Forms.PictureBox pictureBoxDemoAnim;
		private System.Windows.Forms.ContextMenu contextMenuSystem;
		private System.Windows.Forms.MenuItem menuItemAbout;
		private System.Windows.Forms.PictureBox pictureBoxHighlightStatus;
		private was.pspf.photos.CPSPFPhotoControl cpspfPhotoControl1;
		private was.pspf.music.PSPFMusicControl pspfMusicControl1;
		private was.pspf.video.CPSPFVideoControl cpspfVideoControl1;
		private was.pspf.games.PSPFGamesControl cpspfGamesControl1;
		private was.pspf.internet.PSPFInternetControl cpspfInternetControl1;
		private was.pspf.addressbook.PSPFAddressBook cpspfAddressBook1;
		private was.diskspacemonitor.CDiskSpaceMonitor cDiskSpaceMonitor2;
		private was.pspf.pspfhi.PSPFHiControl cpspfHiControl1;
		private System.Windows.Forms.Label labelHelp;
		private System.Windows.Forms.Label labelContacts;
		private System.Windows.Forms.Label labelInternet;
		private System.Windows.Forms.Label labelGames;
		private System.Windows.Forms.Label labelVideo;
		private System.Windows.Forms.Label labelMusic;
		private System.Windows.Forms.Label labelPhotos;
		private bool _isDemo;
		/// <summary>
		/// True between pspConnect and pspDisconnect; the tab clicks and the timer read it to
		/// decide whether to offer the no-device window.
		/// </summary>
		private bool _pspConnected;
		/// <summary>
		/// The last no-device window shown, kept so that a tick which finds the device can close it
		/// and so that a visible one can be reused.
		/// </summary>
		private CNoPSPFound _noPSPConnectedWindow;
		
		public PSPFeeder()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			//
			// Load lights
			//
			this._photo_on = new Bitmap(typeof(PSPFeeder), "ring_camera_on.png");
			// Bitmap(Type, string) looks the image up as a manifest resource scoped by the
			// PSPFeeder type's namespace, so moving the namespace or the images changes the
			// lookup.
			this._photo_off = new Bitmap(typeof(PSPFeeder), "ring_camera_off.png");
			this._music_off = new Bitmap(typeof(PSPFeeder), "ring_music_off.png");
			this._music_on = new Bitmap(typeof(PSPFeeder), "ring_music_on.png");
			this._video_on = new Bitmap(typeof(PSPFeeder), "ring_video_on.png");
			this._video_off = new Bitmap(typeof(PSPFeeder), "ring_video_off.png");
			this._games_on = new Bitmap(typeof(PSPFeeder), "ring_games_on.png");
			this._games_off = new Bitmap(typeof(PSPFeeder), "ring_games_off.png");
			this._internet_on = new Bitmap(typeof(PSPFeeder), "ring_internet_on.png");
			this._internet_off = new Bitmap(typeof(PSPFeeder), "ring_internet_off.png");
			this._contacts_on = new Bitmap(typeof(PSPFeeder), "ring_contacts_on.png");
			this._contacts_off = new Bitmap(typeof(PSPFeeder), "ring_contacts_off.png");
			this._hi_on = new Bitmap(typeof(PSPFeeder), "ring_hi_on.png");
			this._hi_off = new Bitmap(typeof(PSPFeeder), "ring_hi_off.png");
			this._help_on = new Bitmap(typeof(PSPFeeder), "ring_help_on.png");
			this._help_off = new Bitmap(typeof(PSPFeeder), "ring_help_off.png");

			//
			// Hook up tool tips
			//
			toolTips.SetToolTip(pictureBoxHi, "Go to PSP Feeder welcome screen.");
			// toolTips is created in InitializeComponent, so these calls depend on it having run
			// above.
			toolTips.SetToolTip(pictureBoxPhotos, "Manage and view Photos on your PSP.");
			toolTips.SetToolTip(pictureBoxMusic, "Manage and view Music on your PSP.");
			toolTips.SetToolTip(pictureBoxVideo, "Manage and view Videos on your PSP.");
			toolTips.SetToolTip(pictureBoxGames, "Manage saved game data on your PSP. Add and remove games on your PSP.");
			toolTips.SetToolTip(pictureBoxInternet, "Synchronize Internet Explorer favorites with your PSP Internet Browser.");
			toolTips.SetToolTip(pictureBoxContacts, "Synchronize Microsoft Outlook and Outlook Express Address books to your PSP Internet Browser.");
			toolTips.SetToolTip(pictureBoxHelp, "Go to PSP Feeder help.");

			//
			// Check copyright permissions
			//
			was.pspf.cps.Protect p = new was.pspf.cps.Protect();
			p.KeyName = "KEY_NAME_PLACEHOLDER";
			p.IV = "IV_PLACEHOLDER";
			p.Key = "KEY_PLACEHOLDER";
			p.Allowance = 15;
			// The result selects one of the branches below. p is still used afterwards, for the
			// days count and for the permanent registration write.
			was.pspf.cps.ProtectionStatus p_stat = p.CheckProtection();
			// A running trial: the intro shows the days left. OK means full use, and any other
			// result continues in demo mode.
			if(p_stat == was.pspf.cps.ProtectionStatus.TrialPeriodRunning)
			{
				//
				// Show demo welcome screen
				//
				CIntro intro = new CIntro(p.GetDaysRemaining());
				intro.StartPosition = FormStartPosition.CenterScreen;
				// Closing the intro with OK switches to full use; any other way of closing it
				// leaves demo mode on.
				DialogResult d_result = intro.ShowDialog();
				if(d_result == DialogResult.OK)
				{
					_isDemo = false;
				}
				else
				{
					_isDemo = true;
				}
			}
			else if(p_stat == was.pspf.cps.ProtectionStatus.TrialExpired)
			{
				//
				// If demo expired show demo window with 0
				//
				CIntro intro = new CIntro(0);
				intro.StartPosition = FormStartPosition.CenterScreen;
				// Once the trial is over, any result but OK ends the process at once with exit
				// code 0, before the main window is ever shown.
				if(intro.ShowDialog() != DialogResult.OK)
				{
					Environment.Exit(0);
				}
				else
				{
					//
					// register users option
					//
					p.WritePerminantSeed("user");
					_isDemo = false;
				}
			}
			else if(p_stat ==  was.pspf.cps.ProtectionStatus.Licenced)
			{
				//
				// Lovely registered user
				//
				_isDemo = false;
			}

			//
			// Demo banner only in demo mode
			//
			pictureBoxDemoAnim.Visible = _isDemo;

			//
			// Start hunting for device
			//
			timerPSPConnectionChecker.Enabled = true;

			// get version example 3.6.0.12 = 3.06
			string version = Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() +
				"." + string.Format("{0:00}", Assembly.GetExecutingAssembly().GetName().Version.Minor);
			// {0:00} only pads the minor number to two digits: 4.15 gives "4.15" and 4.123 gives
			// "4.123".
			cpspfHiControl1.initializeHiControl(version);
			// Raised last, so the welcome panel covers the other Fill-docked panels at start-up.
			cpspfHiControl1.BringToFront();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns the timer and the tool tips, which were created with it as their
			// container, so disposing it also stops polling.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PSPFeeder));
			this.panelStatusBar = new System.Windows.Forms.Panel();
			this.pictureBoxHighlightStatus = new System.Windows.Forms.PictureBox();
			this.pictureBoxResize = new System.Windows.Forms.PictureBox();
			this.labelStatus = new System.Windows.Forms.Label();
			this.panelTabs = new System.Windows.Forms.Panel();
			this.labelHelp = new System.Windows.Forms.Label();
			this.labelContacts = new System.Windows.Forms.Label();
			this.labelInternet = new System.Windows.Forms.Label();
			this.labelGames = new System.Windows.Forms.Label();
			this.labelVideo = new System.Windows.Forms.Label();
			this.labelMusic = new System.Windows.Forms.Label();
			this.labelPhotos = new System.Windows.Forms.Label();
			this.cDiskSpaceMonitor2 = new was.diskspacemonitor.CDiskSpaceMonitor();
			this.pictureBoxDemoAnim = new System.Windows.Forms.PictureBox();
			this.pictureBoxHelp = new System.Windows.Forms.PictureBox();
			this.pictureBoxHi = new System.Windows.Forms.PictureBox();
			this.labelSpaceTop = new System.Windows.Forms.Label();
			this.pictureBoxContacts = new System.Windows.Forms.PictureBox();
			this.pictureBoxInternet = new System.Windows.Forms.PictureBox();
			this.pictureBoxGames = new System.Windows.Forms.PictureBox();
			this.pictureBoxVideo = new System.Windows.Forms.PictureBox();
			this.pictureBoxMusic = new System.Windows.Forms.PictureBox();
			this.pictureBoxPhotos = new System.Windows.Forms.PictureBox();
			this.panelMainGUI = new System.Windows.Forms.Panel();
			this.cpspfHiControl1 = new was.pspf.pspfhi.PSPFHiControl();
			this.cpspfInternetControl1 = new was.pspf.internet.PSPFInternetControl();
			this.cpspfGamesControl1 = new was.pspf.games.PSPFGamesControl();
			this.cpspfVideoControl1 = new was.pspf.video.CPSPFVideoControl();
			this.pspfMusicControl1 = new was.pspf.music.PSPFMusicControl();
			this.cpspfPhotoControl1 = new was.pspf.photos.CPSPFPhotoControl();
			this.cpspfAddressBook1 = new was.pspf.addressbook.PSPFAddressBook();
			this.panel1 = new System.Windows.Forms.Panel();
			this.contextMenuSystem = new System.Windows.Forms.ContextMenu();
			this.menuItemAbout = new System.Windows.Forms.MenuItem();
			this.pictureBoxMinimize = new System.Windows.Forms.PictureBox();
			this.pictureBoxMaximize = new System.Windows.Forms.PictureBox();
			this.pictureBoxClose = new System.Windows.Forms.PictureBox();
			this.timerPSPConnectionChecker = new System.Windows.Forms.Timer(this.components);
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.panelStatusBar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHighlightStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxResize)).BeginInit();
			this.panelTabs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxDemoAnim)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHi)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxContacts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxInternet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGames)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxVideo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMusic)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPhotos)).BeginInit();
			this.panelMainGUI.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMinimize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMaximize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).BeginInit();
			this.SuspendLayout();
			// 
			// panelStatusBar
			// 
			this.panelStatusBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelStatusBar.BackgroundImage")));
			this.panelStatusBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelStatusBar.Controls.Add(this.pictureBoxHighlightStatus);
			this.panelStatusBar.Controls.Add(this.pictureBoxResize);
			this.panelStatusBar.Controls.Add(this.labelStatus);
			this.panelStatusBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelStatusBar.Location = new System.Drawing.Point(0, 538);
			this.panelStatusBar.Name = "panelStatusBar";
			this.panelStatusBar.Size = new System.Drawing.Size(830, 22);
			this.panelStatusBar.TabIndex = 2;
			this.panelStatusBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.panelStatusBar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panelStatusBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
			// 
			// pictureBoxHighlightStatus
			// 
			this.pictureBoxHighlightStatus.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxHighlightStatus.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHighlightStatus.Image")));
			this.pictureBoxHighlightStatus.Location = new System.Drawing.Point(6, 2);
			this.pictureBoxHighlightStatus.Name = "pictureBoxHighlightStatus";
			this.pictureBoxHighlightStatus.Size = new System.Drawing.Size(16, 16);
			this.pictureBoxHighlightStatus.TabIndex = 2;
			this.pictureBoxHighlightStatus.TabStop = false;
			this.pictureBoxHighlightStatus.Visible = false;
			// 
			// pictureBoxResize
			// 
			this.pictureBoxResize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxResize.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxResize.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.pictureBoxResize.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxResize.Image")));
			this.pictureBoxResize.Location = new System.Drawing.Point(811, 0);
			this.pictureBoxResize.Name = "pictureBoxResize";
			this.pictureBoxResize.Size = new System.Drawing.Size(16, 21);
			this.pictureBoxResize.TabIndex = 1;
			this.pictureBoxResize.TabStop = false;
			this.pictureBoxResize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResize_MouseDown);
			this.pictureBoxResize.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResize_MouseMove);
			this.pictureBoxResize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxResize_MouseUp);
			// 
			// labelStatus
			// 
			this.labelStatus.BackColor = System.Drawing.Color.Transparent;
			this.labelStatus.ForeColor = System.Drawing.Color.White;
			this.labelStatus.Location = new System.Drawing.Point(22, 4);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(181, 14);
			this.labelStatus.TabIndex = 0;
			this.labelStatus.Text = "status";
			this.labelStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.labelStatus.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.labelStatus.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.labelStatus.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
			// 
			// panelTabs
			// 
			this.panelTabs.BackColor = System.Drawing.Color.Black;
			this.panelTabs.Controls.Add(this.labelHelp);
			this.panelTabs.Controls.Add(this.labelContacts);
			this.panelTabs.Controls.Add(this.labelInternet);
			this.panelTabs.Controls.Add(this.labelGames);
			this.panelTabs.Controls.Add(this.labelVideo);
			this.panelTabs.Controls.Add(this.labelMusic);
			this.panelTabs.Controls.Add(this.labelPhotos);
			this.panelTabs.Controls.Add(this.cDiskSpaceMonitor2);
			this.panelTabs.Controls.Add(this.pictureBoxDemoAnim);
			this.panelTabs.Controls.Add(this.pictureBoxHelp);
			this.panelTabs.Controls.Add(this.pictureBoxHi);
			this.panelTabs.Controls.Add(this.labelSpaceTop);
			this.panelTabs.Controls.Add(this.pictureBoxContacts);
			this.panelTabs.Controls.Add(this.pictureBoxInternet);
			this.panelTabs.Controls.Add(this.pictureBoxGames);
			this.panelTabs.Controls.Add(this.pictureBoxVideo);
			this.panelTabs.Controls.Add(this.pictureBoxMusic);
			this.panelTabs.Controls.Add(this.pictureBoxPhotos);
			this.panelTabs.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTabs.Location = new System.Drawing.Point(0, 0);
			this.panelTabs.Name = "panelTabs";
			this.panelTabs.Size = new System.Drawing.Size(828, 72);
			this.panelTabs.TabIndex = 3;
			// 
			// labelHelp
			// 
			this.labelHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelHelp.ForeColor = System.Drawing.Color.Silver;
			this.labelHelp.Location = new System.Drawing.Point(569, 56);
			this.labelHelp.Name = "labelHelp";
			this.labelHelp.Size = new System.Drawing.Size(49, 16);
			this.labelHelp.TabIndex = 18;
			this.labelHelp.Text = "Help!";
			this.labelHelp.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelContacts
			// 
			this.labelContacts.ForeColor = System.Drawing.Color.Silver;
			this.labelContacts.Location = new System.Drawing.Point(311, 56);
			this.labelContacts.Name = "labelContacts";
			this.labelContacts.Size = new System.Drawing.Size(49, 16);
			this.labelContacts.TabIndex = 17;
			this.labelContacts.Text = "Contacts";
			this.labelContacts.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelInternet
			// 
			this.labelInternet.ForeColor = System.Drawing.Color.Silver;
			this.labelInternet.Location = new System.Drawing.Point(261, 56);
			this.labelInternet.Name = "labelInternet";
			this.labelInternet.Size = new System.Drawing.Size(50, 16);
			this.labelInternet.TabIndex = 16;
			this.labelInternet.Text = "Internet";
			this.labelInternet.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelGames
			// 
			this.labelGames.ForeColor = System.Drawing.Color.Silver;
			this.labelGames.Location = new System.Drawing.Point(216, 56);
			this.labelGames.Name = "labelGames";
			this.labelGames.Size = new System.Drawing.Size(43, 16);
			this.labelGames.TabIndex = 15;
			this.labelGames.Text = "Games";
			this.labelGames.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelVideo
			// 
			this.labelVideo.ForeColor = System.Drawing.Color.Silver;
			this.labelVideo.Location = new System.Drawing.Point(168, 56);
			this.labelVideo.Name = "labelVideo";
			this.labelVideo.Size = new System.Drawing.Size(40, 16);
			this.labelVideo.TabIndex = 14;
			this.labelVideo.Text = "Video";
			this.labelVideo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelMusic
			// 
			this.labelMusic.ForeColor = System.Drawing.Color.Silver;
			this.labelMusic.Location = new System.Drawing.Point(119, 56);
			this.labelMusic.Name = "labelMusic";
			this.labelMusic.Size = new System.Drawing.Size(40, 16);
			this.labelMusic.TabIndex = 13;
			this.labelMusic.Text = "Music";
			this.labelMusic.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// labelPhotos
			// 
			this.labelPhotos.ForeColor = System.Drawing.Color.Silver;
			this.labelPhotos.Location = new System.Drawing.Point(70, 56);
			this.labelPhotos.Name = "labelPhotos";
			this.labelPhotos.Size = new System.Drawing.Size(40, 16);
			this.labelPhotos.TabIndex = 12;
			this.labelPhotos.Text = "Photos";
			this.labelPhotos.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// cDiskSpaceMonitor2
			// 
			this.cDiskSpaceMonitor2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cDiskSpaceMonitor2.BackColor = System.Drawing.Color.Black;
			this.cDiskSpaceMonitor2.Location = new System.Drawing.Point(627, 29);
			this.cDiskSpaceMonitor2.Name = "cDiskSpaceMonitor2";
			this.cDiskSpaceMonitor2.Size = new System.Drawing.Size(189, 30);
			this.cDiskSpaceMonitor2.TabIndex = 11;
			// 
			// pictureBoxDemoAnim
			// 
			this.pictureBoxDemoAnim.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxDemoAnim.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxDemoAnim.Image")));
			this.pictureBoxDemoAnim.Location = new System.Drawing.Point(368, 10);
			this.pictureBoxDemoAnim.Name = "pictureBoxDemoAnim";
			this.pictureBoxDemoAnim.Size = new System.Drawing.Size(169, 53);
			this.pictureBoxDemoAnim.TabIndex = 10;
			this.pictureBoxDemoAnim.TabStop = false;
			this.pictureBoxDemoAnim.Click += new System.EventHandler(this.pictureBoxDemoAnim_Click);
			// 
			// pictureBoxHelp
			// 
			this.pictureBoxHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxHelp.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxHelp.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHelp.Image")));
			this.pictureBoxHelp.Location = new System.Drawing.Point(568, 5);
			this.pictureBoxHelp.Name = "pictureBoxHelp";
			this.pictureBoxHelp.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxHelp.TabIndex = 9;
			this.pictureBoxHelp.TabStop = false;
			this.pictureBoxHelp.MouseLeave += new System.EventHandler(this.pictureBoxHelp_MouseLeave);
			this.pictureBoxHelp.Click += new System.EventHandler(this.pictureBoxHelp_Click);
			this.pictureBoxHelp.MouseEnter += new System.EventHandler(this.pictureBoxHelp_MouseEnter);
			// 
			// pictureBoxHi
			// 
			this.pictureBoxHi.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxHi.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxHi.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHi.Image")));
			this.pictureBoxHi.Location = new System.Drawing.Point(15, 5);
			this.pictureBoxHi.Name = "pictureBoxHi";
			this.pictureBoxHi.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxHi.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxHi.TabIndex = 8;
			this.pictureBoxHi.TabStop = false;
			this.pictureBoxHi.Click += new System.EventHandler(this.pictureBoxHi_Click);
			// 
			// labelSpaceTop
			// 
			this.labelSpaceTop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelSpaceTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelSpaceTop.ForeColor = System.Drawing.Color.White;
			this.labelSpaceTop.Location = new System.Drawing.Point(628, 13);
			this.labelSpaceTop.Name = "labelSpaceTop";
			this.labelSpaceTop.Size = new System.Drawing.Size(187, 15);
			this.labelSpaceTop.TabIndex = 7;
			this.labelSpaceTop.Text = "Memory Card Space";
			this.labelSpaceTop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pictureBoxContacts
			// 
			this.pictureBoxContacts.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxContacts.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxContacts.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxContacts.Image")));
			this.pictureBoxContacts.Location = new System.Drawing.Point(310, 5);
			this.pictureBoxContacts.Name = "pictureBoxContacts";
			this.pictureBoxContacts.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxContacts.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxContacts.TabIndex = 5;
			this.pictureBoxContacts.TabStop = false;
			this.pictureBoxContacts.MouseLeave += new System.EventHandler(this.pictureBoxContacts_MouseLeave);
			this.pictureBoxContacts.Click += new System.EventHandler(this.pictureBoxContacts_Click);
			this.pictureBoxContacts.MouseEnter += new System.EventHandler(this.pictureBoxContacts_MouseEnter);
			// 
			// pictureBoxInternet
			// 
			this.pictureBoxInternet.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxInternet.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxInternet.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxInternet.Image")));
			this.pictureBoxInternet.Location = new System.Drawing.Point(261, 5);
			this.pictureBoxInternet.Name = "pictureBoxInternet";
			this.pictureBoxInternet.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxInternet.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxInternet.TabIndex = 4;
			this.pictureBoxInternet.TabStop = false;
			this.pictureBoxInternet.MouseLeave += new System.EventHandler(this.pictureBoxInternet_MouseLeave);
			this.pictureBoxInternet.Click += new System.EventHandler(this.pictureBoxInternet_Click);
			this.pictureBoxInternet.MouseEnter += new System.EventHandler(this.pictureBoxInternet_MouseEnter);
			// 
			// pictureBoxGames
			// 
			this.pictureBoxGames.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxGames.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxGames.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGames.Image")));
			this.pictureBoxGames.Location = new System.Drawing.Point(212, 5);
			this.pictureBoxGames.Name = "pictureBoxGames";
			this.pictureBoxGames.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxGames.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxGames.TabIndex = 3;
			this.pictureBoxGames.TabStop = false;
			this.pictureBoxGames.MouseLeave += new System.EventHandler(this.pictureBoxGames_MouseLeave);
			this.pictureBoxGames.Click += new System.EventHandler(this.pictureBoxGames_Click);
			this.pictureBoxGames.MouseEnter += new System.EventHandler(this.pictureBoxGames_MouseEnter);
			// 
			// pictureBoxVideo
			// 
			this.pictureBoxVideo.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxVideo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxVideo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxVideo.Image")));
			this.pictureBoxVideo.Location = new System.Drawing.Point(163, 5);
			this.pictureBoxVideo.Name = "pictureBoxVideo";
			this.pictureBoxVideo.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxVideo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxVideo.TabIndex = 2;
			this.pictureBoxVideo.TabStop = false;
			this.pictureBoxVideo.MouseLeave += new System.EventHandler(this.pictureBoxVideo_MouseLeave);
			this.pictureBoxVideo.Click += new System.EventHandler(this.pictureBoxVideo_Click);
			this.pictureBoxVideo.MouseEnter += new System.EventHandler(this.pictureBoxVideo_MouseEnter);
			// 
			// pictureBoxMusic
			// 
			this.pictureBoxMusic.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxMusic.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxMusic.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMusic.Image")));
			this.pictureBoxMusic.Location = new System.Drawing.Point(114, 5);
			this.pictureBoxMusic.Name = "pictureBoxMusic";
			this.pictureBoxMusic.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxMusic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxMusic.TabIndex = 1;
			this.pictureBoxMusic.TabStop = false;
			this.pictureBoxMusic.MouseLeave += new System.EventHandler(this.pictureBoxMusic_MouseLeave);
			this.pictureBoxMusic.Click += new System.EventHandler(this.pictureBoxMusic_Click);
			this.pictureBoxMusic.MouseEnter += new System.EventHandler(this.pictureBoxMusic_MouseEnter);
			// 
			// pictureBoxPhotos
			// 
			this.pictureBoxPhotos.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxPhotos.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxPhotos.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxPhotos.Image")));
			this.pictureBoxPhotos.Location = new System.Drawing.Point(65, 5);
			this.pictureBoxPhotos.Name = "pictureBoxPhotos";
			this.pictureBoxPhotos.Size = new System.Drawing.Size(50, 50);
			this.pictureBoxPhotos.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxPhotos.TabIndex = 0;
			this.pictureBoxPhotos.TabStop = false;
			this.pictureBoxPhotos.MouseLeave += new System.EventHandler(this.pictureBoxPhotos_MouseLeave);
			this.pictureBoxPhotos.Click += new System.EventHandler(this.pictureBoxPhotos_Click);
			this.pictureBoxPhotos.MouseEnter += new System.EventHandler(this.pictureBoxPhotos_MouseEnter);
			// 
			// panelMainGUI
			// 
			this.panelMainGUI.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMainGUI.Controls.Add(this.cpspfHiControl1);
			this.panelMainGUI.Controls.Add(this.cpspfInternetControl1);
			this.panelMainGUI.Controls.Add(this.cpspfGamesControl1);
			this.panelMainGUI.Controls.Add(this.cpspfVideoControl1);
			this.panelMainGUI.Controls.Add(this.pspfMusicControl1);
			this.panelMainGUI.Controls.Add(this.cpspfPhotoControl1);
			this.panelMainGUI.Controls.Add(this.cpspfAddressBook1);
			this.panelMainGUI.Controls.Add(this.panelTabs);
			this.panelMainGUI.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMainGUI.Location = new System.Drawing.Point(0, 20);
			this.panelMainGUI.Name = "panelMainGUI";
			this.panelMainGUI.Size = new System.Drawing.Size(830, 518);
			this.panelMainGUI.TabIndex = 10;
			// 
			// cpspfHiControl1
			// 
			this.cpspfHiControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpspfHiControl1.Location = new System.Drawing.Point(0, 72);
			this.cpspfHiControl1.Name = "cpspfHiControl1";
			this.cpspfHiControl1.Size = new System.Drawing.Size(828, 444);
			this.cpspfHiControl1.TabIndex = 11;
			// 
			// cpspfInternetControl1
			// 
			this.cpspfInternetControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpspfInternetControl1.Location = new System.Drawing.Point(0, 72);
			this.cpspfInternetControl1.Name = "cpspfInternetControl1";
			this.cpspfInternetControl1.Size = new System.Drawing.Size(828, 444);
			this.cpspfInternetControl1.TabIndex = 10;
			// 
			// cpspfGamesControl1
			// 
			this.cpspfGamesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpspfGamesControl1.Location = new System.Drawing.Point(0, 72);
			this.cpspfGamesControl1.Name = "cpspfGamesControl1";
			this.cpspfGamesControl1.Size = new System.Drawing.Size(828, 444);
			this.cpspfGamesControl1.TabIndex = 9;
			// 
			// cpspfVideoControl1
			// 
			this.cpspfVideoControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpspfVideoControl1.Location = new System.Drawing.Point(0, 72);
			this.cpspfVideoControl1.Name = "cpspfVideoControl1";
			this.cpspfVideoControl1.Size = new System.Drawing.Size(828, 444);
			this.cpspfVideoControl1.TabIndex = 8;
			// 
			// pspfMusicControl1
			// 
			this.pspfMusicControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pspfMusicControl1.Location = new System.Drawing.Point(0, 72);
			this.pspfMusicControl1.Name = "pspfMusicControl1";
			this.pspfMusicControl1.Size = new System.Drawing.Size(828, 444);
			this.pspfMusicControl1.TabIndex = 7;
			// 
			// cpspfPhotoControl1
			// 
			this.cpspfPhotoControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpspfPhotoControl1.Location = new System.Drawing.Point(0, 72);
			this.cpspfPhotoControl1.Name = "cpspfPhotoControl1";
			this.cpspfPhotoControl1.Size = new System.Drawing.Size(828, 444);
			this.cpspfPhotoControl1.TabIndex = 6;
			// 
			// cpspfAddressBook1
			// 
			this.cpspfAddressBook1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cpspfAddressBook1.Location = new System.Drawing.Point(0, 72);
			this.cpspfAddressBook1.Name = "cpspfAddressBook1";
			this.cpspfAddressBook1.Size = new System.Drawing.Size(828, 444);
			this.cpspfAddressBook1.TabIndex = 5;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Black;
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.ContextMenu = this.contextMenuSystem;
			this.panel1.Controls.Add(this.pictureBoxMinimize);
			this.panel1.Controls.Add(this.pictureBoxMaximize);
			this.panel1.Controls.Add(this.pictureBoxClose);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(830, 20);
			this.panel1.TabIndex = 11;
			this.panel1.DoubleClick += new System.EventHandler(this.pictureBoxMaximize_Click);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseUp);
			// 
			// contextMenuSystem
			// 
			this.contextMenuSystem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.menuItemAbout});
			// 
			// menuItemAbout
			// 
			this.menuItemAbout.Index = 0;
			this.menuItemAbout.Text = "About PSP Feeder...";
			this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
			// 
			// pictureBoxMinimize
			// 
			this.pictureBoxMinimize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxMinimize.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxMinimize.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMinimize.Image")));
			this.pictureBoxMinimize.Location = new System.Drawing.Point(783, 5);
			this.pictureBoxMinimize.Name = "pictureBoxMinimize";
			this.pictureBoxMinimize.Size = new System.Drawing.Size(10, 10);
			this.pictureBoxMinimize.TabIndex = 2;
			this.pictureBoxMinimize.TabStop = false;
			this.pictureBoxMinimize.Click += new System.EventHandler(this.pictureBoxMinimize_Click);
			// 
			// pictureBoxMaximize
			// 
			this.pictureBoxMaximize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxMaximize.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxMaximize.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMaximize.Image")));
			this.pictureBoxMaximize.Location = new System.Drawing.Point(799, 5);
			this.pictureBoxMaximize.Name = "pictureBoxMaximize";
			this.pictureBoxMaximize.Size = new System.Drawing.Size(10, 10);
			this.pictureBoxMaximize.TabIndex = 1;
			this.pictureBoxMaximize.TabStop = false;
			this.pictureBoxMaximize.Click += new System.EventHandler(this.pictureBoxMaximize_Click);
			// 
			// pictureBoxClose
			// 
			this.pictureBoxClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBoxClose.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxClose.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxClose.Image")));
			this.pictureBoxClose.Location = new System.Drawing.Point(815, 5);
			this.pictureBoxClose.Name = "pictureBoxClose";
			this.pictureBoxClose.Size = new System.Drawing.Size(10, 10);
			this.pictureBoxClose.TabIndex = 0;
			this.pictureBoxClose.TabStop = false;
			this.pictureBoxClose.Click += new System.EventHandler(this.pictureBoxClose_Click);
			// 
			// timerPSPConnectionChecker
			// 
			this.timerPSPConnectionChecker.Interval = 2000;
			this.timerPSPConnectionChecker.Tick += new System.EventHandler(this.timerPSPConnectionChecker_Tick);
			// 
			// PSPFeeder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(830, 560);
			this.Controls.Add(this.panelMainGUI);
			this.Controls.Add(this.panelStatusBar);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(830, 560);
			this.Name = "PSPFeeder";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PSP Feeder";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.PSPFeeder_Closing);
			this.Load += new System.EventHandler(this.PSPFeeder_Load);
			this.panelStatusBar.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHighlightStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxResize)).EndInit();
			this.panelTabs.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxDemoAnim)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxHi)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxContacts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxInternet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxGames)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxVideo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMusic)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPhotos)).EndInit();
			this.panelMainGUI.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMinimize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxMaximize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Both handlers are installed before Run. UI-thread exceptions reach ThreadException
			// and those on other threads reach the AppDomain handler. The try block catches
			// anything that escapes Run or the constructor itself.
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(OnGuiUnhandledException);
			try
			{
				Application.Run(new PSPFeeder());
			}
			catch (Exception ex)
			{
				HandleUnhandledException(ex);
			}
		}

		private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			HandleUnhandledException(e.ExceptionObject);
		}
        
		private static void OnGuiUnhandledException(object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			HandleUnhandledException(e.Exception);
		}        

	
		private static void HandleUnhandledException(object o)
		{
			// The AppDomain event hands over the exception as object, so it is cast with as.
			Exception ex = o as Exception;
			bool logWrittenOK = false;
			try
			{
				// The file is opened in append mode, so each crash adds a full block, header text
				// included, to the same desktop file.
				System.IO.StreamWriter sw = new System.IO.StreamWriter(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + @"\PSPFeederErrorLog.txt", true);
				sw.WriteLine("Please email this file to...");
				sw.WriteLine("feedback@vendor.example");
				sw.WriteLine("");
				sw.WriteLine("This will help us improve PSP Feeder");
				sw.WriteLine("Thank You!");
				sw.Write("\r\n\r\n");
				sw.WriteLine("Exception UNHANDLED" + DateTime.Now);
				sw.WriteLine(Assembly.GetExecutingAssembly().GetName().Version.ToString());
				sw.WriteLine(ex.Message);
				sw.WriteLine(ex.StackTrace);
				sw.Close();
				logWrittenOK=true;
			}
			catch(Exception) { }

			// The message and the exit follow only a successful write; if the log could not be
			// written, the method simply returns.
			if (logWrittenOK) 
			{
				System.Windows.Forms.MessageBox.Show("An error has occurred running PSP Feeder.\r\n\r\nWe have written a log file to your desktop called PSPFeederErrorLog.txt.\r\n Please email it to feedback@vendor.example to see if we can fix your problem.\r\n\r\nThank you.", "PSP Feeder Error Recorded", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				// Exit code 1 tells a crash apart from the 0 used by the close button and by a
				// declined expired trial.
				Environment.Exit(1);
			}
		}		
		
		private void PSPFeeder_Load(object sender, System.EventArgs e)
		{
			// Until the device is found, the status bar shows the highlight icon and a searching
			// message; pspConnect hides both.
			pictureBoxHighlightStatus.Visible = true;
			labelStatus.Text = "Looking for PSP...";
		}

		private void setAllRingsOff()
		{
			// Resets every selectable ring, the welcome ring included. The help ring is left alone
			// because it only reacts to hover.
			pictureBoxPhotos.Image = _photo_off;
			pictureBoxMusic.Image = _music_off;
			pictureBoxVideo.Image = _video_off;
			pictureBoxGames.Image = _games_off;
			pictureBoxInternet.Image = _internet_off;
			pictureBoxContacts.Image = _contacts_off;
			pictureBoxHi.Image = _hi_off;
			// As a result, every tab click plays the switch sound.
			playSwitch();
		}


		/// <summary>
		/// Photos, music and video show a wait cursor during initialisation; games, internet and
		/// contacts do not.
		/// </summary>
		private void pictureBoxMusic_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			pictureBoxMusic.Image = _music_on;
			this.Cursor = Cursors.WaitCursor;
			// The panel is initialised on every click, not only the first, and is told whether
			// demo mode is on.
			pspfMusicControl1.initiateMusicControl(_isDemo);
			// All panels are docked Fill in panelMainGUI and stacked on top of each other, so
			// BringToFront is what makes this one visible.
			pspfMusicControl1.BringToFront();
			this.Cursor = Cursors.Default;
			pspfMusicControl1.Focus();
			// The panel is shown even when nothing is connected; the no-device window is then
			// offered on top of it.
			if(!_pspConnected) showNoPSPFoundWindow();
		}

		private void pictureBoxPhotos_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			this.Cursor = Cursors.WaitCursor;
			pictureBoxPhotos.Image = _photo_on;
			cpspfPhotoControl1.initializeControl(_isDemo);
			cpspfPhotoControl1.BringToFront();
			this.Cursor = Cursors.Default;
			cpspfPhotoControl1.Focus();
			if(!_pspConnected) showNoPSPFoundWindow();
		}

		private void pictureBoxVideo_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			pictureBoxVideo.Image = _video_on;
			this.Cursor = Cursors.WaitCursor;
			cpspfVideoControl1.initiateVideoControl(_isDemo);
			cpspfVideoControl1.BringToFront();
			this.Cursor = Cursors.Default;
			cpspfVideoControl1.Focus();
			if(!_pspConnected) showNoPSPFoundWindow();
		}

		private void pictureBoxGames_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			pictureBoxGames.Image = _games_on;
			cpspfGamesControl1.initiateGameControl(_isDemo);
			cpspfGamesControl1.BringToFront();
			cpspfGamesControl1.Focus();
			if(!_pspConnected) showNoPSPFoundWindow();
		}

		private void pictureBoxInternet_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			pictureBoxInternet.Image = _internet_on;
			cpspfInternetControl1.initiateinternetControl(_isDemo);
			cpspfInternetControl1.BringToFront();
			cpspfInternetControl1.Focus();
			if(!_pspConnected) showNoPSPFoundWindow();
		}

		private void pictureBoxContacts_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			pictureBoxContacts.Image = _contacts_on;
			cpspfAddressBook1.initiateAddressBookControl(_isDemo);
			cpspfAddressBook1.BringToFront();
			cpspfAddressBook1.Focus();
			if(!_pspConnected) showNoPSPFoundWindow();
		}		

		/// <summary>
		/// The welcome panel needs no initialisation here, because the constructor already gave it
		/// the version string.
		/// </summary>
		private void pictureBoxHi_Click(object sender, System.EventArgs e)
		{
			setAllRingsOff();
			pictureBoxHi.Image = _hi_on;
			cpspfHiControl1.BringToFront();
			cpspfHiControl1.Focus();
			if(!_pspConnected) showNoPSPFoundWindow();
		}		

		private void playSwitch()
		{
			// The wave is read afresh from embedded resources on each call.
			System.IO.Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(PSPFeeder), "switch.wav");
			was.utilities.CSound audio = new was.utilities.CSound(myStream);
			audio.Play();
		}

		private void pictureBoxClose_Click(object sender, System.EventArgs e)
		{
			// Only the music and video panels get a closedown call before the process ends.
			if(pspfMusicControl1 != null) pspfMusicControl1.closedown();
			if(cpspfVideoControl1 != null) cpspfVideoControl1.closedown();
			Environment.Exit(0);
		}

		private void pictureBoxMaximize_Click(object sender, System.EventArgs e)
		{
			// A double-click on the title bar is routed here too. Only the Normal state maximises;
			// any other state returns to Normal.
			if(WindowState == FormWindowState.Normal)
			{
				this.WindowState = FormWindowState.Maximized;
				pictureBoxResize.Visible = false;
			}
			else
			{
				this.WindowState = FormWindowState.Normal;
				pictureBoxResize.Visible = true;
			}
		}

		private void pictureBoxMinimize_Click(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Minimized;
		}

		/// <summary>
		/// Shared by the title bar, the status bar and the status label; e.X and e.Y are relative
		/// to whichever control was pressed.
		/// </summary>
		private void panel1_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_winMove = true;
			_winMoveStart.X = e.X;
			_winMoveStart.Y = e.Y;
		}

		private void panel1_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_winMove = false;
		}

		private void panel1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(_winMove)
			{
				// The pressed control moves with the form, so after each shift the pointer sits
				// near the start offset again. For example, a press at X=40 and a move to X=55
				// moves the form right by 15, and the next event reports about X=40.
				this.Left = this.Left + (e.X - _winMoveStart.X);
				this.Top = this.Top + (e.Y - _winMoveStart.Y);
			}
		}

		private void pictureBoxResize_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_winMoveStart.X = e.X;
			_winMoveStart.Y = e.Y;
			_winMove = true;
		}

		private void pictureBoxResize_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			_winMove = false;
		}

		private void pictureBoxResize_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(_winMove)
			{
				// The grip is anchored right on the bottom-docked status bar, so it follows the
				// growing corner and the start offset stays valid. For example, a press at X=5 and
				// a move to X=12 adds 7 to the width. MinimumSize 830x560 limits shrinking.
				if(e.X > _winMoveStart.X) this.Width = this.Width + (e.X - _winMoveStart.X);
				if(e.X < _winMoveStart.X) this.Width = this.Width - (_winMoveStart.X - e.X);
				if(e.Y > _winMoveStart.Y) this.Height = this.Height + (e.Y - _winMoveStart.Y);
				if(e.Y < _winMoveStart.Y) this.Height = this.Height - (_winMoveStart.Y - e.Y);
				
				this.Refresh();
			}
		}

		private void pictureBoxHelp_MouseEnter(object sender, System.EventArgs e)
		{
			pictureBoxHelp.Image = _help_on;
			labelHelp.ForeColor = Color.White;
		}

		private void pictureBoxHelp_MouseLeave(object sender, System.EventArgs e)
		{
			pictureBoxHelp.Image = _help_off;
			labelHelp.ForeColor = Color.Silver;
		}

		private void timerPSPConnectionChecker_Tick(object sender, System.EventArgs e)
		{
			// Polling is paused while findPSP runs and re-enabled at the end, so the 2000 ms
			// interval counts from the end of each check.
			timerPSPConnectionChecker.Enabled = false;
			string psp = CPSPFinder.findPSP();
			// Only changes of state act: a null result while connected is a disconnect, and a path
			// while disconnected is a connect. A steady state does nothing.
			if(psp == null && _pspConnected) // disconnect
			{
				_pspPath = null;
				pspDisconnect();
			}
			if(psp != null && !_pspConnected) // connect
			{
				_pspPath = psp;
				pspConnect();
				// The no-device window is closed once the device appears, whether the timer or a
				// tab click opened it.
				if(_noPSPConnectedWindow != null) 
					_noPSPConnectedWindow.Close();
			}
			// _firstPass limits this automatic prompt to one time; after that, only tab clicks
			// open the window.
			if(psp == null && !_pspConnected && _firstPass) // empty system
			{
				showNoPSPFoundWindow();
				_firstPass = false;
			}
			timerPSPConnectionChecker.Enabled = true;
		}



		private void showNoPSPFoundWindow()
		{
			// A visible window is reused. A new one is made, and listened to once, only when none
			// exists or the old one is hidden.
			if(_noPSPConnectedWindow == null || !_noPSPConnectedWindow.Visible)
			{
				_noPSPConnectedWindow = new CNoPSPFound();
				_noPSPConnectedWindow.OnManualDriveLetterSpecified +=new ManualDriveLetterSelectionDelegate(_noPSPConnectedWindow_OnManualDriveLetterSpecified);
			}
			if(_noPSPConnectedWindow.Visible) _noPSPConnectedWindow.BringToFront();
			// The position is recomputed on every call, centring the window over the form as it is
			// now. A form at Top 100 with Height 560 and a 200-high window gives 100 + 280 - 100 =
			// 280.
			_noPSPConnectedWindow.StartPosition = FormStartPosition.Manual;
			_noPSPConnectedWindow.Top = this.Top + (this.Height /2) - (_noPSPConnectedWindow.Height /2);
			_noPSPConnectedWindow.Left = this.Left + (this.Width /2) - (_noPSPConnectedWindow.Width /2);
			_noPSPConnectedWindow.Show();
		}

		private void pspDisconnect()
		{
			// Returns the status bar to its searching look and tells each feature panel that the
			// device is gone.
			_pspConnected = false;
			labelStatus.Text = "Looking for PSP...";
			pictureBoxHighlightStatus.Visible = true;
			cpspfPhotoControl1.pspDisconnected();
			pspfMusicControl1.pspDisconnected();
			cpspfVideoControl1.pspDisconnected();
			cpspfGamesControl1.pspDisconnected();
			cpspfInternetControl1.pspDisconnect();
			cpspfAddressBook1.pspDisconnect();
		}

		private void pspConnect()
		{
			// Every panel and the disk space monitor receive the same path, so _pspPath must be
			// set before this call.
			_pspConnected = true;
			pictureBoxHighlightStatus.Visible = false;
			labelStatus.Text = "Using PSP on drive " + _pspPath;
			cpspfPhotoControl1.pspPath = _pspPath;
			pspfMusicControl1.pspPath = _pspPath;
			cpspfVideoControl1.pspPath = _pspPath;
			cpspfGamesControl1.pspPath = _pspPath;
			cpspfAddressBook1.pspPath = _pspPath;
			cpspfInternetControl1.pspPath = _pspPath;
			cDiskSpaceMonitor2.drive = _pspPath;
		}

		private void _noPSPConnectedWindow_OnManualDriveLetterSpecified(object sender, string drive)
		{
			// A drive chosen in the no-device window is used as it is. Polling then stops, so
			// findPSP no longer changes the connection, either to a disconnect or to another
			// drive.
			_pspPath = drive;
			pspConnect();
			this.timerPSPConnectionChecker.Enabled = false; // we have found PSP
		}

		private void pictureBoxHelp_Click(object sender, System.EventArgs e)
		{
			// Unlike playSwitch, this method allows for a missing sound resource.
			System.IO.Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(PSPFeeder), "drip.wav");
			if (myStream != null)
			{
				was.utilities.CSound audio = new was.utilities.CSound(myStream);
				audio.Play();
			}
			this.Cursor = Cursors.WaitCursor;
			try
			{
				string helpPath = Assembly.GetExecutingAssembly().Location;
				// The help folder sits beside the assembly: an assembly at X\PSPFeeder.exe gives
				// X\help\.
				helpPath = helpPath.Substring(0, helpPath.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + System.IO.Path.DirectorySeparatorChar + "help" + System.IO.Path.DirectorySeparatorChar;
				// The active panel is found by reference equality of ring images. The welcome
				// ring, or no lit ring, falls through to index.html.
				if(this.pictureBoxPhotos.Image == this._photo_on) helpPath = helpPath + "photos.html";
				else if(this.pictureBoxMusic.Image == this._music_on) helpPath = helpPath + "music.html";
				else if(this.pictureBoxVideo.Image == this._video_on) helpPath = helpPath + "video.html";
				else if(this.pictureBoxInternet.Image == this._internet_on) helpPath = helpPath + "internet.html";
				else if(this.pictureBoxContacts.Image == this._contacts_on) helpPath = helpPath + "addressbook.html";
				else if(this.pictureBoxGames.Image == this._games_on) helpPath = helpPath + "games.html";
				else helpPath = helpPath + "index.html";

				was.utilities.Utilities.OpenWithShell(helpPath);
			}
			catch(Exception)
			{
				// Any failure in building the path or opening it with the shell ends up here and
				// points the user to online help instead.
				MessageBox.Show("Please visit http://www.vendor.example/pspfeeder/help/", "Help unavailable");
			}
			this.Cursor = Cursors.Default;
		}

		private void pictureBoxDemoAnim_Click(object sender, System.EventArgs e)
		{
			string url = "http://www.shareedge.com/modules/shareware/view_shareware.php?lid=20060925-018";
			// Opens a web page through the shell. The banner is only visible in demo mode.
			was.utilities.Utilities.OpenWithShell(url);
		}

		private void menuItemAbout_Click(object sender, System.EventArgs e)
		{
			CAbout about = new CAbout();
			about.StartPosition = FormStartPosition.Manual;
			// Centred over the main form in the same way as the no-device window, then shown
			// modally.
			about.Top = this.Top + (this.Height /2) - (about.Height /2);
			about.Left = this.Left + (this.Width /2) - (about.Width /2);
			// The about box is told whether the program is running in demo mode.
			about.IsDemo = _isDemo;
			about.ShowDialog();
		}

		private void pictureBoxPhotos_MouseEnter(object sender, System.EventArgs e)
		{
			// Hovering only recolours the label; the ring image is left alone because it records
			// which panel is selected. White on enter and Silver on leave match the designer
			// colour.
			labelPhotos.ForeColor = Color.White; 
		}

		private void pictureBoxPhotos_MouseLeave(object sender, System.EventArgs e)
		{
			labelPhotos.ForeColor = Color.Silver; 
		}

		private void pictureBoxMusic_MouseEnter(object sender, System.EventArgs e)
		{
			labelMusic.ForeColor = Color.White; 
		}

		private void pictureBoxMusic_MouseLeave(object sender, System.EventArgs e)
		{
			labelMusic.ForeColor = Color.Silver; 
		}

		private void pictureBoxVideo_MouseEnter(object sender, System.EventArgs e)
		{
			labelVideo.ForeColor = Color.White; 
		}

		private void pictureBoxVideo_MouseLeave(object sender, System.EventArgs e)
		{
			labelVideo.ForeColor = Color.Silver; 
		}

		private void pictureBoxGames_MouseEnter(object sender, System.EventArgs e)
		{
			labelGames.ForeColor = Color.White; 
		}

		private void pictureBoxGames_MouseLeave(object sender, System.EventArgs e)
		{
			labelGames.ForeColor = Color.Silver; 
		}

		private void pictureBoxInternet_MouseEnter(object sender, System.EventArgs e)
		{
			labelInternet.ForeColor = Color.White; 
		}

		private void pictureBoxInternet_MouseLeave(object sender, System.EventArgs e)
		{
			labelInternet.ForeColor = Color.Silver; 
		}

		private void pictureBoxContacts_MouseEnter(object sender, System.EventArgs e)
		{
			labelContacts.ForeColor = Color.White; 
		}

		private void pictureBoxContacts_MouseLeave(object sender, System.EventArgs e)
		{
			labelContacts.ForeColor = Color.Silver; 
		}

		/// <summary>
		/// Attached in InitializeComponent but empty, so this handler never cancels closing the
		/// form.
		/// </summary>
		private void PSPFeeder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}
    }
}
