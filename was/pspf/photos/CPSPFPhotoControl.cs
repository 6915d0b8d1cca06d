/*
 * Manages the photo folders on a mounted device through a folder tree, a photo list, a preview box
 * and toolbar labels. Setting pspPath creates the PSP\PHOTO and PICTURE folders, records both in
 * _pspPhotoPaths and builds the tree. Selecting a node fills the list through listFileContent. The
 * add buttons, the Explorer drops and the drags between items all go through copyPhotoToPSP, which
 * queues PhotoCopyDetails and runs a CopyThread on a background thread; its events are marshalled
 * back to the UI thread, and the completion event sets _photosUpdated so that timerRefresh
 * rebuilds the tree. In demo mode a copy quota kept in the registry value "ph_cnt" is checked and
 * lowered before each batch and shown by timerGeneralPurpose.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using was.pspf.registry;

namespace was.pspf.photos
{
	/// <summary>
	/// A user control to provide maintenance functions for photos on the PSP.
	/// 
	/// </summary>
	public class CPSPFPhotoControl : System.Windows.Forms.UserControl
	{
		#region PRIVATE Members

		/// <summary>
		/// Copy job for the latest batch. It is replaced on every copyPhotoToPSP call, and the
		/// completion handler reads its copiedSources.
		/// </summary>
		private CopyThread			_ctpsp;
		/// <summary>
		/// Background thread that runs _ctpsp.CopyTracks; a new thread is created for each batch.
		/// </summary>
		private Thread				_copyThreadPSP;
		
		/// <summary>
		/// Device root set through pspPath; pspDisconnected sets it to "", which makes
		/// populatePhotoTree return early.
		/// </summary>
		private string				_pspPath;
		/// <summary>
		/// The PSP\PHOTO folder under the root. It tags the root tree node and is where new folders
		/// are created.
		/// </summary>
		private string				_pspRootPhotos;

		/// <summary>
		/// Number of copies allowed when the demo registry value is first created.
		/// </summary>
		private static int			PHOTO_COPY_DEMO_LIMIT = 50;
		/// <summary>
		/// Added to the quota before it is written to "ph_cnt" and subtracted after it is read
		/// back, so a stored 107 reads as 50 copies.
		/// </summary>
		private static int			REG_OFFSET = 57;

		/// <summary>
		/// Remaining demo copies. Each batch lowers it, with a floor of zero, and each deleted drag
		/// source raises it by one.
		/// </summary>
		private int					_currentCopyQuota;
		/// <summary>
		/// Set by updateDemoCount and cleared by timerGeneralPurpose_Tick, so the demo label and
		/// buttons change only on that timer's tick.
		/// </summary>
		private bool				_needGUIUpdate;
		
		/// <summary>
		/// Folders whose subfolders appear under the root node: index 0 is PSP\PHOTO and index 1 is
		/// PICTURE. listFileContent compares against index 0 to decide whether to list both
		/// folders.
		/// </summary>
		private ArrayList			_pspPhotoPaths;
		/// <summary>
		/// Item text captured before a label edit. timerInvalidRenameCorrection_Tick puts it back
		/// when a new name is rejected.
		/// </summary>
		private	string				_preEditText;
		
		// State Variables:
		private	bool				_photosUpdated;
		/// <summary>
		/// Makes initializeControl do its work only once.
		/// </summary>
		private bool				_initialized;

		/// <summary>
		/// Normal and hover images for the toolbar labels, swapped by the MouseEnter and MouseLeave
		/// handlers below.
		/// </summary>
		private Bitmap				addfolder;
		private Bitmap				addfolder_hover;
		private Bitmap				addphoto;
		private Bitmap				addphoto_hover;
		private Bitmap				delete;
		private Bitmap				delete_hover;
		private Bitmap				createfolder;
		private Bitmap				createfolder_hover;
		private Bitmap				wallpaper;
		private Bitmap				wallpaper_hover;


		/// <summary>
		/// Demo flag, set only by initializeControl.
		/// </summary>
		private bool				_isDemo;
		/// <summary>
		/// Source paths of a list-item drag. The completion handler deletes them once the batch has
		/// copied them.
		/// </summary>
		private ArrayList			_pathsToDelete;

		#endregion


		/// <summary>
		/// Write-only. A folder that does not exist is ignored and leaves the current state as it
		/// was; otherwise the folders are created and the tree is rebuilt with the root selected.
		/// </summary>
		public string pspPath
		{
			set
			{
				if(Directory.Exists(value))
				{
					_pspPath = value;
					if(!Directory.Exists(value + @"\PSP"))
					{
						Directory.CreateDirectory(value + @"\PSP");
					}
					
					// setPhotoPaths must run first, because populatePhotoTree returns early while
					// _pspRootPhotos is null or empty.
					setPhotoPaths(_pspPath);
					populatePhotoTree(true,"PSP Photos");
				}
			}
		}

		/// <summary>
		/// For a root of "E:" this records "E:\PSP\PHOTO" and "E:\PICTURE", creates whichever of
		/// the two is missing, and sets _pspRootPhotos to the first.
		/// </summary>
		private void setPhotoPaths(string psproot)
		{
			if(Directory.Exists(psproot))
			{
				// Clearing first keeps the list at exactly two entries when the path is set again
				// after a reconnect.
				_pspPhotoPaths.Clear();
				_pspPhotoPaths.Add(psproot + @"\PSP\PHOTO");
				_pspPhotoPaths.Add(psproot + @"\PICTURE");

				if(!Directory.Exists(psproot + @"\PSP\PHOTO"))
					{
						Directory.CreateDirectory(psproot + @"\PSP\PHOTO");
					}

				if(!Directory.Exists(psproot + @"\PICTURE"))
				{
					Directory.CreateDirectory(psproot + @"\PICTURE");
				}

				_pspRootPhotos = psproot + @"\PSP\PHOTO";

			}
		}



		#region Form Management


		public CPSPFPhotoControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Make the list view use the image list for thumbnails...
			listViewPhotos.View = View.LargeIcon;
			// The saved view choice, or "Thumbnails" by default, picks the combo item. Setting
			// SelectedItem can raise comboBoxView_SelectedIndexChanged, which writes the choice
			// back to "ph_view".
			object req_view = CRegEntry.readKeyValue("ph_view");
			if(req_view != null)
			{
				comboBoxView.SelectedItem = (string)req_view;
			}
			else
			{
				comboBoxView.SelectedItem = "Thumbnails";
			}

			// Load Images for mouseover events.
			this.addfolder							= new Bitmap(typeof(CPSPFPhotoControl), "addfolder.png");
			this.addfolder_hover					= new Bitmap(typeof(CPSPFPhotoControl), "addfolder_hover.png");
			this.addphoto							= new Bitmap(typeof(CPSPFPhotoControl), "addphoto.png");
			this.addphoto_hover						= new Bitmap(typeof(CPSPFPhotoControl), "addphoto_hover.png");
			this.delete								= new Bitmap(typeof(CPSPFPhotoControl), "delete.png");
			this.delete_hover						= new Bitmap(typeof(CPSPFPhotoControl), "delete_hover.png");
			this.createfolder						= new Bitmap(typeof(CPSPFPhotoControl), "createfolder.png");
			this.createfolder_hover					= new Bitmap(typeof(CPSPFPhotoControl), "createfolder_hover.png");
			this.wallpaper							= new Bitmap(typeof(CPSPFPhotoControl), "wallpaper.png");
			this.wallpaper_hover					= new Bitmap(typeof(CPSPFPhotoControl), "wallpaper_hover.png");

			// Both lists are created here, so the pspPath setter and populatePhotoTree can only be
			// used after construction.
			_pathsToDelete							= new ArrayList();
			_pspPhotoPaths							= new ArrayList();
		}

		// Our user control requires special initialization, particularly
		// when the PSF demo stuff is considered - (where the demo version has limited
		// privileges over registered versions) we must pass a demo flag to this object
		// and we must allow it to manage it's own initialization process based on that flag.
		public void initializeControl(bool demo)
		{
			// Repeated calls return at once; the demo flag passed to the first call stays in
			// force.
			if(_initialized)
			{
				return;
			}

			_isDemo = demo;

			if(_isDemo)
			{
				// Ensure we have a registry object with the expected name.
				if(CRegEntry.readKeyValue("ph_cnt") == null)
				{
					// First demo run: the registry is seeded with 50 + 57 = 107.
					CRegEntry.setKeyValue("ph_cnt", PHOTO_COPY_DEMO_LIMIT + REG_OFFSET);
				}
				 
				// The stored value is cast to int and the offset is removed, so 107 gives a quota
				// of 50.
				_currentCopyQuota = (int)CRegEntry.readKeyValue("ph_cnt") - REG_OFFSET;
				labelDemoStatus.Visible = true;
				// Only flags the label refresh; the text appears on the next tick of
				// timerGeneralPurpose, within about a second.
				updateDemoCount();
			}

			// Has no effect until pspPath has been set, because the root paths are still null.
			populatePhotoTree(true,"PSP Photos");
			_initialized = true;

			// Initialize a periodic table refresh
			this.timerRefresh.Enabled = true;
			
			// Prepare tool tip handler.
			toolTips.SetToolTip(labelCreateFolder,	"Create a new photo folder to your PSP");
			// Tooltips for the toolbar labels; the wallpaper tooltip is set in
			// InitializeComponent.
			toolTips.SetToolTip(labelAddPhoto,		"Add a photo to your PSP");
			toolTips.SetToolTip(labelDelete,		"Delete a folder / photo from your PSP");
			toolTips.SetToolTip(labelAddFolder,		"Add a folder of photos to your PSP");
		}

		
		/// <summary>
		/// Disposes the designer container and whatever it holds; the base class then disposes the
		/// child controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}



		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Component Initialization

		private Panel panelTop;
		private Label label1;
		private System.Windows.Forms.TreeView treeViewPhotos;
		private Panel panelPhotoListContainer;
		private Panel panelPhotoControls;
		private ListView listViewPhotos;
		private ColumnHeader columnHeaderFileName;
		private ColumnHeader columnHeaderFileSize;
		private ImageList imageListSmall;
		private System.Windows.Forms.Timer timerStartUp;
		private Panel panelPhotoListing;
		private Panel panelLeftSide;
		private PictureBox pictureBoxPreview;
		private Panel panelPreview;
		private Panel panelMainContainer;
		private ContextMenu contextMenuList;
		private MenuItem menuItemRename;
		private MenuItem menuItem1;
		private MenuItem menuItemDelete;
		private MenuItem menuItem2;
		private MenuItem menuItemCreateFolder;
		private OpenFileDialog openFileDialog1;
		private ProgressBar progressBarCopy;
		private FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.Timer timerInvalidRenameCorrection;
		private ComboBox comboBoxView;
		private ImageList imageListThumbnails;
		private System.Windows.Forms.Timer timerRefresh;
		private Splitter splitter2;
		private Label labelDelete;
		private Label labelCreateFolder;
		private Label labelAddFolder;
		private Label labelAddPhoto;
		private Splitter splitter1;
		private ToolTip toolTips;
		private Label labelSetWallpaper;
		private MenuItem menuItemWallpaper;
		private Label labelDemoStatus;
		private Label label2;
		private Panel panelCopyProgress;
		private Label labelCopyProgress;
		private System.Windows.Forms.Timer timerGeneralPurpose;
		private ContextMenuStrip contextMenuStripTreeView;
		private ToolStripMenuItem addFolderToolStripMenuItemTreeView;
		private ToolStripMenuItem deleteToolStripMenuItemTreeView;
		private ToolStripMenuItem createFolderToolStripMenuItemTreeView;
		private ToolStripSeparator toolStripSeparator1;
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CPSPFPhotoControl));
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelDemoStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.treeViewPhotos = new System.Windows.Forms.TreeView();
			this.contextMenuStripTreeView = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.addFolderToolStripMenuItemTreeView = new System.Windows.Forms.ToolStripMenuItem();
			this.createFolderToolStripMenuItemTreeView = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.deleteToolStripMenuItemTreeView = new System.Windows.Forms.ToolStripMenuItem();
			this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.panelPhotoListContainer = new System.Windows.Forms.Panel();
			this.panelMainContainer = new System.Windows.Forms.Panel();
			this.panelPhotoListing = new System.Windows.Forms.Panel();
			this.listViewPhotos = new System.Windows.Forms.ListView();
			this.columnHeaderFileName = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderFileSize = new System.Windows.Forms.ColumnHeader();
			this.contextMenuList = new System.Windows.Forms.ContextMenu();
			this.menuItemRename = new System.Windows.Forms.MenuItem();
			this.menuItemWallpaper = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItemDelete = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItemCreateFolder = new System.Windows.Forms.MenuItem();
			this.imageListThumbnails = new System.Windows.Forms.ImageList(this.components);
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panelLeftSide = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panelPreview = new System.Windows.Forms.Panel();
			this.pictureBoxPreview = new System.Windows.Forms.PictureBox();
			this.panelPhotoControls = new System.Windows.Forms.Panel();
			this.panelCopyProgress = new System.Windows.Forms.Panel();
			this.labelCopyProgress = new System.Windows.Forms.Label();
			this.progressBarCopy = new System.Windows.Forms.ProgressBar();
			this.label2 = new System.Windows.Forms.Label();
			this.labelSetWallpaper = new System.Windows.Forms.Label();
			this.labelAddPhoto = new System.Windows.Forms.Label();
			this.labelCreateFolder = new System.Windows.Forms.Label();
			this.labelAddFolder = new System.Windows.Forms.Label();
			this.labelDelete = new System.Windows.Forms.Label();
			this.comboBoxView = new System.Windows.Forms.ComboBox();
			this.timerStartUp = new System.Windows.Forms.Timer(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.timerInvalidRenameCorrection = new System.Windows.Forms.Timer(this.components);
			this.timerRefresh = new System.Windows.Forms.Timer(this.components);
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.timerGeneralPurpose = new System.Windows.Forms.Timer(this.components);
			this.panelTop.SuspendLayout();
			this.contextMenuStripTreeView.SuspendLayout();
			this.panelPhotoListContainer.SuspendLayout();
			this.panelMainContainer.SuspendLayout();
			this.panelPhotoListing.SuspendLayout();
			this.panelLeftSide.SuspendLayout();
			this.panelPreview.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).BeginInit();
			this.panelPhotoControls.SuspendLayout();
			this.panelCopyProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.Color.Gray;
			this.panelTop.Controls.Add(this.labelDemoStatus);
			this.panelTop.Controls.Add(this.label1);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(696, 24);
			this.panelTop.TabIndex = 0;
			// 
			// labelDemoStatus
			// 
			this.labelDemoStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelDemoStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelDemoStatus.ForeColor = System.Drawing.Color.White;
			this.labelDemoStatus.Location = new System.Drawing.Point(312, 4);
			this.labelDemoStatus.Name = "labelDemoStatus";
			this.labelDemoStatus.Size = new System.Drawing.Size(376, 16);
			this.labelDemoStatus.TabIndex = 1;
			this.labelDemoStatus.Text = "label2";
			this.labelDemoStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.labelDemoStatus.Visible = false;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(8, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(280, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Add, View and Delete Photos on your PSP.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// treeViewPhotos
			// 
			this.treeViewPhotos.AllowDrop = true;
			this.treeViewPhotos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeViewPhotos.ContextMenuStrip = this.contextMenuStripTreeView;
			this.treeViewPhotos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewPhotos.ImageIndex = 0;
			this.treeViewPhotos.ImageList = this.imageListSmall;
			this.treeViewPhotos.Location = new System.Drawing.Point(0, 0);
			this.treeViewPhotos.Name = "treeViewPhotos";
			this.treeViewPhotos.SelectedImageIndex = 1;
			this.treeViewPhotos.Size = new System.Drawing.Size(128, 209);
			this.treeViewPhotos.TabIndex = 0;
			this.treeViewPhotos.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeViewPhotos_DragDrop);
			this.treeViewPhotos.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewPhotos_AfterSelect);
			this.treeViewPhotos.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeViewPhotos_DragEnter);
			this.treeViewPhotos.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewPhotos_MouseDown);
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
			this.addFolderToolStripMenuItemTreeView.Size = new System.Drawing.Size(127, 22);
			this.addFolderToolStripMenuItemTreeView.Text = "Add Folder...";
			this.addFolderToolStripMenuItemTreeView.Click += new System.EventHandler(this.addFolderToolStripMenuItemTreeView_Click);
			// 
			// createFolderToolStripMenuItemTreeView
			// 
			this.createFolderToolStripMenuItemTreeView.Name = "createFolderToolStripMenuItemTreeView";
			this.createFolderToolStripMenuItemTreeView.Size = new System.Drawing.Size(127, 22);
			this.createFolderToolStripMenuItemTreeView.Text = "Create Folder...";
			this.createFolderToolStripMenuItemTreeView.Click += new System.EventHandler(this.createFolderToolStripMenuItemTreeView_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(124, 6);
			// 
			// deleteToolStripMenuItemTreeView
			// 
			this.deleteToolStripMenuItemTreeView.Name = "deleteToolStripMenuItemTreeView";
			this.deleteToolStripMenuItemTreeView.Size = new System.Drawing.Size(127, 22);
			this.deleteToolStripMenuItemTreeView.Text = "Delete";
			this.deleteToolStripMenuItemTreeView.Click += new System.EventHandler(this.deleteToolStripMenuItemTreeView_Click);
			// 
			// imageListSmall
			// 
			this.imageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
			this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListSmall.Images.SetKeyName(0, "");
			this.imageListSmall.Images.SetKeyName(1, "");
			this.imageListSmall.Images.SetKeyName(2, "");
			// 
			// panelPhotoListContainer
			// 
			this.panelPhotoListContainer.Controls.Add(this.panelMainContainer);
			this.panelPhotoListContainer.Controls.Add(this.panelTop);
			this.panelPhotoListContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPhotoListContainer.Location = new System.Drawing.Point(0, 0);
			this.panelPhotoListContainer.Name = "panelPhotoListContainer";
			this.panelPhotoListContainer.Size = new System.Drawing.Size(696, 416);
			this.panelPhotoListContainer.TabIndex = 2;
			// 
			// panelMainContainer
			// 
			this.panelMainContainer.Controls.Add(this.panelPhotoListing);
			this.panelMainContainer.Controls.Add(this.splitter1);
			this.panelMainContainer.Controls.Add(this.panelLeftSide);
			this.panelMainContainer.Controls.Add(this.panelPhotoControls);
			this.panelMainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMainContainer.Location = new System.Drawing.Point(0, 24);
			this.panelMainContainer.Name = "panelMainContainer";
			this.panelMainContainer.Size = new System.Drawing.Size(696, 392);
			this.panelMainContainer.TabIndex = 6;
			// 
			// panelPhotoListing
			// 
			this.panelPhotoListing.Controls.Add(this.listViewPhotos);
			this.panelPhotoListing.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPhotoListing.Location = new System.Drawing.Point(133, 74);
			this.panelPhotoListing.Name = "panelPhotoListing";
			this.panelPhotoListing.Size = new System.Drawing.Size(563, 318);
			this.panelPhotoListing.TabIndex = 3;
			// 
			// listViewPhotos
			// 
			this.listViewPhotos.AllowDrop = true;
			this.listViewPhotos.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listViewPhotos.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFileName,
            this.columnHeaderFileSize});
			this.listViewPhotos.ContextMenu = this.contextMenuList;
			this.listViewPhotos.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewPhotos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewPhotos.LabelEdit = true;
			this.listViewPhotos.LargeImageList = this.imageListThumbnails;
			this.listViewPhotos.Location = new System.Drawing.Point(0, 0);
			this.listViewPhotos.Name = "listViewPhotos";
			this.listViewPhotos.Size = new System.Drawing.Size(563, 318);
			this.listViewPhotos.SmallImageList = this.imageListSmall;
			this.listViewPhotos.TabIndex = 0;
			this.listViewPhotos.UseCompatibleStateImageBehavior = false;
			this.listViewPhotos.View = System.Windows.Forms.View.Details;
			this.listViewPhotos.DragEnter += new System.Windows.Forms.DragEventHandler(this.listViewPhotos_DragEnter);
			this.listViewPhotos.DragDrop += new System.Windows.Forms.DragEventHandler(this.listViewPhotos_DragDrop);
			this.listViewPhotos.DoubleClick += new System.EventHandler(this.listViewPhotos_DoubleClick);
			this.listViewPhotos.SelectedIndexChanged += new System.EventHandler(this.listViewPhotos_SelectedIndexChanged);
			this.listViewPhotos.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewPhotos_AfterLabelEdit);
			this.listViewPhotos.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewPhotos_KeyUp);
			this.listViewPhotos.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.listViewPhotos_ItemDrag);
			this.listViewPhotos.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.listViewPhotos_BeforeLabelEdit);
			this.listViewPhotos.Click += new System.EventHandler(this.listViewPhotos_Click);
			// 
			// columnHeaderFileName
			// 
			this.columnHeaderFileName.Text = "Title";
			this.columnHeaderFileName.Width = 166;
			// 
			// columnHeaderFileSize
			// 
			this.columnHeaderFileSize.Text = "Size";
			// 
			// contextMenuList
			// 
			this.contextMenuList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRename,
            this.menuItemWallpaper,
            this.menuItem1,
            this.menuItemDelete,
            this.menuItem2,
            this.menuItemCreateFolder});
			// 
			// menuItemRename
			// 
			this.menuItemRename.Index = 0;
			this.menuItemRename.Text = "Rename";
			this.menuItemRename.Click += new System.EventHandler(this.menuItemRename_Click);
			// 
			// menuItemWallpaper
			// 
			this.menuItemWallpaper.Index = 1;
			this.menuItemWallpaper.Text = "Set as Desktop Wallpaper";
			this.menuItemWallpaper.Click += new System.EventHandler(this.labelSetWallpaper_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			// 
			// menuItemDelete
			// 
			this.menuItemDelete.Index = 3;
			this.menuItemDelete.Text = "Delete";
			this.menuItemDelete.Click += new System.EventHandler(this.menuItemDelete_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 4;
			this.menuItem2.Text = "-";
			// 
			// menuItemCreateFolder
			// 
			this.menuItemCreateFolder.Index = 5;
			this.menuItemCreateFolder.Text = "Create Folder";
			this.menuItemCreateFolder.Click += new System.EventHandler(this.menuItemCreateFolder_Click);
			// 
			// imageListThumbnails
			// 
			this.imageListThumbnails.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageListThumbnails.ImageSize = new System.Drawing.Size(80, 60);
			this.imageListThumbnails.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.Color.Silver;
			this.splitter1.Location = new System.Drawing.Point(128, 74);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(5, 318);
			this.splitter1.TabIndex = 5;
			this.splitter1.TabStop = false;
			// 
			// panelLeftSide
			// 
			this.panelLeftSide.Controls.Add(this.treeViewPhotos);
			this.panelLeftSide.Controls.Add(this.splitter2);
			this.panelLeftSide.Controls.Add(this.panelPreview);
			this.panelLeftSide.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelLeftSide.Location = new System.Drawing.Point(0, 74);
			this.panelLeftSide.Name = "panelLeftSide";
			this.panelLeftSide.Size = new System.Drawing.Size(128, 318);
			this.panelLeftSide.TabIndex = 4;
			// 
			// splitter2
			// 
			this.splitter2.BackColor = System.Drawing.Color.Silver;
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitter2.Location = new System.Drawing.Point(0, 209);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(128, 5);
			this.splitter2.TabIndex = 5;
			this.splitter2.TabStop = false;
			// 
			// panelPreview
			// 
			this.panelPreview.Controls.Add(this.pictureBoxPreview);
			this.panelPreview.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelPreview.Location = new System.Drawing.Point(0, 214);
			this.panelPreview.Name = "panelPreview";
			this.panelPreview.Size = new System.Drawing.Size(128, 104);
			this.panelPreview.TabIndex = 2;
			// 
			// pictureBoxPreview
			// 
			this.pictureBoxPreview.BackColor = System.Drawing.Color.White;
			this.pictureBoxPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBoxPreview.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBoxPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxPreview.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxPreview.Name = "pictureBoxPreview";
			this.pictureBoxPreview.Size = new System.Drawing.Size(128, 104);
			this.pictureBoxPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBoxPreview.TabIndex = 1;
			this.pictureBoxPreview.TabStop = false;
			this.pictureBoxPreview.Click += new System.EventHandler(this.pictureBoxPreview_Click);
			// 
			// panelPhotoControls
			// 
			this.panelPhotoControls.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPhotoControls.BackgroundImage")));
			this.panelPhotoControls.Controls.Add(this.panelCopyProgress);
			this.panelPhotoControls.Controls.Add(this.label2);
			this.panelPhotoControls.Controls.Add(this.labelSetWallpaper);
			this.panelPhotoControls.Controls.Add(this.labelAddPhoto);
			this.panelPhotoControls.Controls.Add(this.labelCreateFolder);
			this.panelPhotoControls.Controls.Add(this.labelAddFolder);
			this.panelPhotoControls.Controls.Add(this.labelDelete);
			this.panelPhotoControls.Controls.Add(this.comboBoxView);
			this.panelPhotoControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPhotoControls.Enabled = false;
			this.panelPhotoControls.Location = new System.Drawing.Point(0, 0);
			this.panelPhotoControls.Name = "panelPhotoControls";
			this.panelPhotoControls.Size = new System.Drawing.Size(696, 74);
			this.panelPhotoControls.TabIndex = 0;
			// 
			// panelCopyProgress
			// 
			this.panelCopyProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.panelCopyProgress.BackColor = System.Drawing.Color.Transparent;
			this.panelCopyProgress.Controls.Add(this.labelCopyProgress);
			this.panelCopyProgress.Controls.Add(this.progressBarCopy);
			this.panelCopyProgress.Location = new System.Drawing.Point(280, 9);
			this.panelCopyProgress.Name = "panelCopyProgress";
			this.panelCopyProgress.Size = new System.Drawing.Size(306, 56);
			this.panelCopyProgress.TabIndex = 13;
			this.panelCopyProgress.Visible = false;
			// 
			// labelCopyProgress
			// 
			this.labelCopyProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.labelCopyProgress.Location = new System.Drawing.Point(19, 14);
			this.labelCopyProgress.Name = "labelCopyProgress";
			this.labelCopyProgress.Size = new System.Drawing.Size(272, 13);
			this.labelCopyProgress.TabIndex = 4;
			this.labelCopyProgress.Text = "--";
			this.labelCopyProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// progressBarCopy
			// 
			this.progressBarCopy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.progressBarCopy.Location = new System.Drawing.Point(18, 30);
			this.progressBarCopy.Name = "progressBarCopy";
			this.progressBarCopy.Size = new System.Drawing.Size(271, 12);
			this.progressBarCopy.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Location = new System.Drawing.Point(594, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(91, 15);
			this.label2.TabIndex = 12;
			this.label2.Text = "View photos by...";
			// 
			// labelSetWallpaper
			// 
			this.labelSetWallpaper.BackColor = System.Drawing.Color.Transparent;
			this.labelSetWallpaper.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelSetWallpaper.Enabled = false;
			this.labelSetWallpaper.Image = ((System.Drawing.Image)(resources.GetObject("labelSetWallpaper.Image")));
			this.labelSetWallpaper.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelSetWallpaper.Location = new System.Drawing.Point(150, 3);
			this.labelSetWallpaper.Name = "labelSetWallpaper";
			this.labelSetWallpaper.Size = new System.Drawing.Size(57, 68);
			this.labelSetWallpaper.TabIndex = 11;
			this.labelSetWallpaper.Text = "Set As Wallpaper";
			this.labelSetWallpaper.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.toolTips.SetToolTip(this.labelSetWallpaper, "Set selected picture as your desktop wallpaper.");
			this.labelSetWallpaper.MouseLeave += new System.EventHandler(this.labelSetWallpaper_MouseLeave);
			this.labelSetWallpaper.Click += new System.EventHandler(this.labelSetWallpaper_Click);
			this.labelSetWallpaper.MouseEnter += new System.EventHandler(this.labelSetWallpaper_MouseEnter);
			// 
			// labelAddPhoto
			// 
			this.labelAddPhoto.BackColor = System.Drawing.Color.Transparent;
			this.labelAddPhoto.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelAddPhoto.Image = ((System.Drawing.Image)(resources.GetObject("labelAddPhoto.Image")));
			this.labelAddPhoto.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelAddPhoto.Location = new System.Drawing.Point(6, 3);
			this.labelAddPhoto.Name = "labelAddPhoto";
			this.labelAddPhoto.Size = new System.Drawing.Size(40, 68);
			this.labelAddPhoto.TabIndex = 10;
			this.labelAddPhoto.Text = "Add Photo";
			this.labelAddPhoto.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelAddPhoto.MouseLeave += new System.EventHandler(this.labelAddPhoto_MouseLeave);
			this.labelAddPhoto.Click += new System.EventHandler(this.buttonAddPhoto_Click);
			this.labelAddPhoto.MouseEnter += new System.EventHandler(this.labelAddPhoto_MouseEnter);
			// 
			// labelCreateFolder
			// 
			this.labelCreateFolder.BackColor = System.Drawing.Color.Transparent;
			this.labelCreateFolder.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelCreateFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelCreateFolder.Image")));
			this.labelCreateFolder.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelCreateFolder.Location = new System.Drawing.Point(100, 3);
			this.labelCreateFolder.Name = "labelCreateFolder";
			this.labelCreateFolder.Size = new System.Drawing.Size(40, 68);
			this.labelCreateFolder.TabIndex = 9;
			this.labelCreateFolder.Text = "Create Folder";
			this.labelCreateFolder.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelCreateFolder.MouseLeave += new System.EventHandler(this.labelCreateFolder_MouseLeave);
			this.labelCreateFolder.Click += new System.EventHandler(this.buttonCreateFolder_Click);
			this.labelCreateFolder.MouseEnter += new System.EventHandler(this.labelCreateFolder_MouseEnter);
			// 
			// labelAddFolder
			// 
			this.labelAddFolder.BackColor = System.Drawing.Color.Transparent;
			this.labelAddFolder.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelAddFolder.Image = ((System.Drawing.Image)(resources.GetObject("labelAddFolder.Image")));
			this.labelAddFolder.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelAddFolder.Location = new System.Drawing.Point(56, 3);
			this.labelAddFolder.Name = "labelAddFolder";
			this.labelAddFolder.Size = new System.Drawing.Size(40, 68);
			this.labelAddFolder.TabIndex = 8;
			this.labelAddFolder.Text = "Add Folder";
			this.labelAddFolder.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelAddFolder.MouseLeave += new System.EventHandler(this.labelAddFolder_MouseLeave);
			this.labelAddFolder.Click += new System.EventHandler(this.addFolder_Click);
			this.labelAddFolder.MouseEnter += new System.EventHandler(this.labelAddFolder_MouseEnter);
			// 
			// labelDelete
			// 
			this.labelDelete.BackColor = System.Drawing.Color.Transparent;
			this.labelDelete.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelDelete.Enabled = false;
			this.labelDelete.Image = ((System.Drawing.Image)(resources.GetObject("labelDelete.Image")));
			this.labelDelete.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelDelete.Location = new System.Drawing.Point(214, 3);
			this.labelDelete.Name = "labelDelete";
			this.labelDelete.Size = new System.Drawing.Size(40, 68);
			this.labelDelete.TabIndex = 6;
			this.labelDelete.Text = "Delete";
			this.labelDelete.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelDelete.MouseLeave += new System.EventHandler(this.labelDelete_MouseLeave);
			this.labelDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			this.labelDelete.MouseEnter += new System.EventHandler(this.labelDelete_MouseEnter);
			// 
			// comboBoxView
			// 
			this.comboBoxView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxView.Items.AddRange(new object[] {
            "Details",
            "Thumbnails"});
			this.comboBoxView.Location = new System.Drawing.Point(599, 34);
			this.comboBoxView.Name = "comboBoxView";
			this.comboBoxView.Size = new System.Drawing.Size(80, 21);
			this.comboBoxView.TabIndex = 5;
			this.comboBoxView.Text = "comboBox1";
			this.comboBoxView.SelectedIndexChanged += new System.EventHandler(this.comboBoxView_SelectedIndexChanged);
			// 
			// timerStartUp
			// 
			this.timerStartUp.Interval = 1000;
			this.timerStartUp.Tick += new System.EventHandler(this.timerStartUp_Tick);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "All Image File Types|*.jpg;*.bmp;*.jpeg;*.png;*.gif|All Files|*.*";
			this.openFileDialog1.Multiselect = true;
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.Description = "Select your folder of photos to add to your PSP...";
			// 
			// timerInvalidRenameCorrection
			// 
			this.timerInvalidRenameCorrection.Interval = 500;
			this.timerInvalidRenameCorrection.Tick += new System.EventHandler(this.timerInvalidRenameCorrection_Tick);
			// 
			// timerRefresh
			// 
			this.timerRefresh.Interval = 2000;
			this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
			// 
			// timerGeneralPurpose
			// 
			this.timerGeneralPurpose.Enabled = true;
			this.timerGeneralPurpose.Interval = 1000;
			this.timerGeneralPurpose.Tick += new System.EventHandler(this.timerGeneralPurpose_Tick);
			// 
			// CPSPFPhotoControl
			// 
			this.Controls.Add(this.panelPhotoListContainer);
			this.Name = "CPSPFPhotoControl";
			this.Size = new System.Drawing.Size(696, 416);
			this.Resize += new System.EventHandler(this.CPSPFPhotoControl_Resize);
			this.panelTop.ResumeLayout(false);
			this.contextMenuStripTreeView.ResumeLayout(false);
			this.panelPhotoListContainer.ResumeLayout(false);
			this.panelMainContainer.ResumeLayout(false);
			this.panelPhotoListing.ResumeLayout(false);
			this.panelLeftSide.ResumeLayout(false);
			this.panelPreview.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxPreview)).EndInit();
			this.panelPhotoControls.ResumeLayout(false);
			this.panelCopyProgress.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#endregion

		/// <summary>
		/// Applies the saved view, calls the combo handler directly so the list view mode is set
		/// even when the index did not change, switches itself off, rebuilds the tree and starts
		/// the refresh timer.
		/// </summary>
		private void timerStartUp_Tick(object sender, System.EventArgs e)
		{
			object req_view = CRegEntry.readKeyValue("ph_view");
			if(req_view != null)
			{
				comboBoxView.SelectedItem = (string)req_view;
			}
			else
			{
				comboBoxView.SelectedItem = "Thumbnails";
			}

			// Update Internals:
			comboBoxView_SelectedIndexChanged(this, new System.EventArgs());

			// Turn off the startup timer because this can only be done once.
			timerStartUp.Enabled = false;
			populatePhotoTree(true,"PSP Photos");

			// Initialize a periodic table refresh
			this.timerRefresh.Enabled = true;

		}


		#endregion End of Form Management

		#region Tree and List Management

		/// <summary>
		/// Rebuilds the tree from scratch. expanded decides whether the root is expanded, and
		/// selected is the text of the node to reselect, with "PSP Photos" meaning the root. Every
		/// subfolder of each path in _pspPhotoPaths becomes a direct child of the root, so folders
		/// from PHOTO and PICTURE appear side by side. When no child matches selected, the root
		/// stays selected.
		/// </summary>
		private void populatePhotoTree(bool expanded, string selected)
		{
			// With no device the existing tree and list are left unchanged.
			if(_pspRootPhotos == null || _pspPath == "" || _pspRootPhotos == "")
			{
				return;
			}
			if(!Directory.Exists(_pspPath))
			{
				return;
			}

			// Enables the toolbar panel, which starts disabled in the designer and is disabled
			// again by pspDisconnected.
			panelPhotoControls.Enabled = true;
			pictureBoxPreview.Image = null;
			// Nodes are rebuilt on every call, so the selection survives only through the name
			// matching below.
			treeViewPhotos.Nodes.Clear();
			TreeNode rooted = new TreeNode();
			rooted.Text = "PSP Photos";
			rooted.Tag = _pspRootPhotos;
			rooted.ImageIndex = 0;
			rooted.SelectedImageIndex = 1;
			rooted.SelectedImageIndex = 0;

			if(_pspRootPhotos == null)
			{
				return;
			}

			// Recreates the photo root if it was removed from the device while connected.
			if(!Directory.Exists(_pspRootPhotos))
			{
				Directory.CreateDirectory(_pspRootPhotos);
			}

			string[] dirs;
			TreeNode subNode;
			foreach(string root in _pspPhotoPaths)
			{
				if(Directory.Exists(root))
				{
					dirs = Directory.GetDirectories(root);
					foreach(string dir in dirs)
					{
						subNode = new TreeNode(Path.GetFileName(dir));
						// The Tag holds the full folder path. AfterSelect, the drop handlers and
						// the tree delete all use it as the target.
						subNode.Tag = dir;
						subNode.ImageIndex = 0;
						subNode.SelectedImageIndex = 0;
						subNode.SelectedImageIndex = 1;
						rooted.Nodes.Add(subNode);
					}
				}
			}

			// Set the heading:
			listViewPhotos.Columns[0].Width = listViewPhotos.Width - 15;
			
			// Add the tree.
			treeViewPhotos.Nodes.Add(rooted);

			// Set the selected node:
			treeViewPhotos.SelectedNode = rooted;

			// Expand the tree based on the state of the boolean argument expanded
			if(expanded)
			{
				treeViewPhotos.Nodes[0].Expand();
			}

			// Set the selected item to the correct selected item...
			if(selected == "PSP Photos")
			{
				// Returns early, so a child that happens to be named "PSP Photos" is never
				// reselected.
				treeViewPhotos.SelectedNode = treeViewPhotos.Nodes[0];
				return;
			}
			foreach(TreeNode subNodes in treeViewPhotos.Nodes[0].Nodes)
			{
				// Matching is by display text, so when PHOTO and PICTURE both hold a folder with
				// the same name, the first one added wins.
				if(subNodes.Text == selected)
				{
					treeViewPhotos.SelectedNode = subNodes;
					break;
				}
			}
		}

		/// <summary>
		/// Lists the selected node's folder, then disables the item actions until
		/// SelectedIndexChanged sees a selection.
		/// </summary>
		private void treeViewPhotos_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Nodes without a path (none are built here) leave the list untouched.
			if(e.Node.Tag == null)
			{
				return;
			}

			listViewPhotos.Items.Clear();
			string path = (string)e.Node.Tag;
			string replace;
			if(treeViewPhotos.SelectedNode.Text == "PSP Photos")
			{
				replace = this._pspRootPhotos;
			}
			else
			{
				replace = this._pspRootPhotos + @"\" + treeViewPhotos.SelectedNode.Text;
			}
			listFileContent(path, replace);


			labelDelete.Enabled			= false;
			labelSetWallpaper.Enabled	= false;
			menuItemDelete.Enabled		= false;
			menuItemRename.Enabled		= false;
			menuItemWallpaper.Enabled	= false;

			// Create Folder is disabled for nodes whose parent is TopNode, the first visible node;
			// for the root the parent is null, so it stays enabled.
			if(treeViewPhotos.SelectedNode.Parent == treeViewPhotos.TopNode)
			{
				menuItemCreateFolder.Enabled = false;
			}
			else
			{
				menuItemCreateFolder.Enabled = true;
			}

		}

		/// <summary>
		/// Fills the list with subfolders first, all with image 0, then image files with
		/// thumbnails. When path is the PHOTO root, both PHOTO and PICTURE are listed together.
		/// </summary>
		private void listFileContent(string path, string replace)
		{
			// Make sure the list view is empty
			listViewPhotos.BeginUpdate();
			listViewPhotos.Items.Clear();
			// Both image lists are emptied and restocked on every call, so their positions stay
			// aligned with the ImageIndex values given below.
			imageListThumbnails.Images.Clear();
			imageListSmall.Images.Clear();

			// Prepopulate the image list with folder images..
			imageListThumbnails.Images.Add(new Bitmap(typeof(CPSPFPhotoControl), "folder.gif"));
			imageListThumbnails.Images.Add(new Bitmap(typeof(CPSPFPhotoControl), "folder.gif"));
			
			imageListSmall.Images.Add(new Bitmap(typeof(CPSPFPhotoControl), "folder_small.gif"));
			imageListSmall.Images.Add(new Bitmap(typeof(CPSPFPhotoControl), "folder_small_open.gif"));


			this.Cursor = Cursors.WaitCursor;
			listViewPhotos.BeginUpdate();

			ArrayList paths = new ArrayList();
			if(path == (string)_pspPhotoPaths[0])
			{
				paths = _pspPhotoPaths;
			}
			else
			{
				paths.Add(path);
			}
			// Holds the index of the image just added. It starts at 1 for the two folder slots, so
			// the first photo gets 2 and the second gets 3, matching the order of the Add calls in
			// both lists.
			int numIMages = 1;
			foreach(string pth in paths)
			{
				string replaceForDir	= pth;
			
				string[] dirs			= Directory.GetDirectories(pth);
				foreach(string dir in dirs)
				{
					string Display		= Path.GetFileName(dir);
					ListViewItem lvItem	= new ListViewItem(Display,0);
					lvItem.Tag			= dir;
					listViewPhotos.Items.Add(lvItem);
				}
				string[] files = Directory.GetFiles(pth);
				foreach(string file in files)
				{
					string Display = Path.GetFileName(file);
					string lower = Display.ToLower();
					// Only these five extensions are listed, in any letter case; other files are
					// skipped.
					if(lower.EndsWith(".png")||lower.EndsWith(".jpg")||lower.EndsWith(".gif") || lower.EndsWith(".jpeg") || lower.EndsWith(".bmp"))
					{
					
						numIMages++;

						// Add an icon:
						imageListSmall.Images.Add(new Bitmap(typeof(CPSPFPhotoControl), "imagedoc.gif"));


						// Add a thumbnail image ( the bitmap must not be disposed off before getting a clone so )
						// the stream IO bit of code is wrapped
						FileStream fs = null;
						try
						{
							Bitmap bmp = null;
							// The stream is closed right after cloning, or when the file cannot be
							// read, so the file on the card is not held open while it is listed.
							fs = new FileStream(file, FileMode.Open);
							// The image is cloned and the original disposed along with its stream,
							// so the file is not kept open while it is listed.
							Bitmap origBitmap	= new Bitmap(fs, false);
							bmp					= (Bitmap)origBitmap.Clone();
							origBitmap.Dispose();
							origBitmap			= null;
							fs.Close();
							if(bmp != null)
							{
								imageListThumbnails.Images.Add(bmp);
							}
							else
							{
								// A blank 80x60 placeholder keeps the thumbnail positions aligned
								// with numIMages.
								imageListThumbnails.Images.Add(new Bitmap(80,60));
							}
						}
						catch(Exception )
						{
							// A file that fails to load still takes a slot with a blank thumbnail;
							// without it every later photo would show the wrong image.
							imageListThumbnails.Images.Add(new Bitmap(80,60));
							if(fs != null)
							{
								fs.Close();
							}
						}


						// Add the Title and the icon ( index into the bigImageList and the smallImageList )
						int extInd			= Display.LastIndexOf(".");
						// The extension is dropped from the title, so "beach.jpg" shows as
						// "beach". The rename handler relies on this text being a part of the file
						// name.
						if(extInd >= 0)
						{
							Display				= Display.Substring(0,extInd);
						}
						// One cell per column, Title and Size.
						string[] values = new string[this.listViewPhotos.Columns.Count];
						values[0]			= Display;	
						FileInfo info		= new FileInfo(file);
						
						values[1] = was.utilities.Utilities.formatFileSize((ulong)info.Length);

						ListViewItem lvItem	= new ListViewItem(values);
						lvItem.Tag			= file;
						lvItem.ImageIndex	= numIMages;
						listViewPhotos.Items.Add(lvItem);
					}
				}
			}
			// The Title column takes the width left after the Size column and a 10-pixel margin.
			listViewPhotos.Columns[0].Width = listViewPhotos.Width - listViewPhotos.Columns[1].Width - 10;
			listViewPhotos.EndUpdate();
			labelDelete.Enabled					= false;
			pictureBoxPreview.Image				= null;
			listViewPhotos.EndUpdate(); 
			this.Cursor = Cursors.Default;
		}

		private void CPSPFPhotoControl_Resize(object sender, System.EventArgs e)
		{
			// Keeps the Title column filling the width not used by the Size column.
			listViewPhotos.Columns[0].Width = listViewPhotos.Width - listViewPhotos.Columns[1].Width;
		}


		#endregion

		#region Menus

		/// <summary>
		/// The folder is always created under the photo root, whichever node is selected. An empty
		/// or null name creates nothing, but the tree is still rebuilt, keeping its expansion and
		/// selection.
		/// </summary>
		private void menuItemCreateFolder_Click(object sender, System.EventArgs e)
		{
			AddDirectory thisDir	= new AddDirectory();
			thisDir.StartPosition	= FormStartPosition.CenterParent;
			if(thisDir.ShowDialog() == DialogResult.OK)
			{
				// Create the new folder!!!
				if(thisDir.newFolderName != null && thisDir.newFolderName != "")
				{
					Directory.CreateDirectory(_pspRootPhotos + @"\" + thisDir.newFolderName);
				}
				populatePhotoTree(treeViewPhotos.Nodes[0].IsExpanded, treeViewPhotos.SelectedNode.Text);
			}
		}

		#region Picture Adding:

		private void addFolder_Click(object sender, System.EventArgs e)
		{
			if(folderBrowserDialog1.ShowDialog() == DialogResult.OK)
			{
				// Validate the selected folder doesn't already exist in the PSP first!!!
				string currentName		= Path.GetFileName(folderBrowserDialog1.SelectedPath.TrimEnd('\\', Path.DirectorySeparatorChar));
				TreeNode selectedNode	= this.treeViewPhotos.SelectedNode;
				// The name is checked only against the children of the selected node.
				if(selectedNode != null)
				{
					foreach(TreeNode node in selectedNode.Nodes)
					{
						if(node.Text == currentName)
						{
							MessageBox.Show("A folder of this name already exists on your PSP. Please select a different folder.","Folder allready exists",MessageBoxButtons.OK,MessageBoxIcon.Information);
							return;
						}
					}
				}


				// The folder path itself is passed; copyPhotoToPSP expands it into its files.
				ArrayList pictures		= new ArrayList();
				pictures.Add(folderBrowserDialog1.SelectedPath);

				// Validate the path contains some photos
				bool hasPix	= false;
				string [] myFiles;
				if(Directory.Exists(folderBrowserDialog1.SelectedPath))
				{
					// Only files directly in the folder are checked; subfolders are not searched.
					myFiles = Directory.GetFiles(folderBrowserDialog1.SelectedPath);
					foreach(string file in myFiles)
					{
						
						if(File.Exists(file))
						{
							string lowerFile = file.ToLower();
							if(lowerFile.EndsWith(".jpg") || lowerFile.EndsWith(".jpeg") || lowerFile.EndsWith(".bmp") || lowerFile.EndsWith(".png") || lowerFile.EndsWith(".gif"))
							{
								hasPix = true;
								break;
							}
						}
					}
				}

				// A folder with no image file is refused before anything is queued or the quota
				// changes.
				if(!hasPix)
				{
					MessageBox.Show("Selected Directory does not contain any photo files.\r\nPlease try another one.","No music detected",MessageBoxButtons.OK,MessageBoxIcon.Information);
					return;
				}

				copyPhotoToPSP(ref pictures,(string)this.treeViewPhotos.SelectedNode.Tag);
			}

		}


		/// <summary>
		/// Each entry is either a folder or a file. For a folder, its top-level image files are
		/// queued, the target root is _pspRootPhotos and saveToDir is the folder's name. For a
		/// file, it is queued with its name minus the extension and the target is destination. The
		/// two target variables keep the values of the last entry processed.
		/// </summary>
		private void copyPhotoToPSP(ref ArrayList pictures, string destination)
		{
			
			Queue data					= new Queue();
			string saveToDir			= null;
			string relativePhotoPath	= null;
			// Iterate over the source paths
			foreach(string source in pictures)
			{
				// Convert the ArrayList imte to a queue entry
				if(Directory.Exists(source))
				{
					// Determine the target paths...
					string [] files			= Directory.GetFiles(source);
					// "C:\Pics\Summer\" becomes "C:\Pics\Summer" and then "Summer".
					saveToDir				= source.Trim('\\');
					saveToDir				= Path.GetFileName(saveToDir.TrimEnd(Path.DirectorySeparatorChar));
					relativePhotoPath		= this._pspRootPhotos;
					
					foreach(string file in files)
					{
						// The name keeps its leading separator: "C:\Pics\a.jpg" gives "\a.jpg".
						string fileName = file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar),file.Length - file.LastIndexOf(Path.DirectorySeparatorChar));
						string lowerName = fileName.ToLower();
						if(  lowerName.EndsWith(".jpg") ||
							 lowerName.EndsWith(".gif") ||
							 lowerName.EndsWith("jpeg") ||
							 lowerName.EndsWith(".png") ||
							 lowerName.EndsWith(".bmp"))
						{
							PhotoCopyDetails pcd	= new PhotoCopyDetails(true);
							pcd.SourcePath			= file;	
							pcd.PhotoName			= fileName;
							data.Enqueue(pcd);
						}
					}
				}
				else
				{
					PhotoCopyDetails pcd	= new PhotoCopyDetails(true);
					pcd.SourcePath			= source;
					// Override the photo path
					relativePhotoPath		= destination;

					// For "C:\Pics\a.jpg" the last dot is at 9 and the last backslash at 7, so
					// 9-7-1 = 1 and the name is "a". A path whose dot comes before its last
					// backslash, or has no dot, keeps the whole source path as its name.
					if(source.LastIndexOf(".") - source.LastIndexOf(@"\") - 1 > 0)
					{
						pcd.PhotoName		= source.Substring(source.LastIndexOf(@"\") + 1, source.LastIndexOf(".") - source.LastIndexOf(@"\") - 1);
					}
					else
					{
						pcd.PhotoName		= source;
					}
					data.Enqueue(pcd);
				}
			}

			// Handle routing for demo users...
			if(_isDemo)
			{
				// The whole batch is refused when it is larger than the remaining quota. With 3
				// left and 5 files, the demo form is shown and nothing is copied.
				if(data.Count > _currentCopyQuota)
				{
					CDemoForm cdm				= new CDemoForm();
					cdm.StartPosition			= FormStartPosition.CenterParent;
					cdm.ShowDialog();
					return;
				}

				// deduct from remaining copy quota:
				_currentCopyQuota			-= data.Count;
				if(_currentCopyQuota < 0)
				{
					_currentCopyQuota		= 0;
				}
				// Saved straight away: a quota of 2 is stored as 59.
				CRegEntry.setKeyValue("ph_cnt", _currentCopyQuota + REG_OFFSET);
			}


			// Handover the queue of copying jobs to the copy object
			// where a Thread is created and the whole job is threaded...
			this._ctpsp							= new CopyThread(data, relativePhotoPath, saveToDir);
			// Handlers are attached before the thread starts, so no event is raised before they
			// are in place. The events are raised on the copy thread.
			_ctpsp.OnAllCopyingComplete			+= new AllCopyCompleteEventHandler(_ctpsp_OnAllCopyingComplete);
			// individual copy action events:
			_ctpsp.OnCopyTrackStart				+= new CopyTrackStartedEventHandler(_ctpsp_OnCopyTrackStart);

			// Start copying thread
			_copyThreadPSP						= new Thread(new ThreadStart(_ctpsp.CopyTracks));
			// Below-normal priority leaves the UI thread ahead of the copy for CPU time.
			_copyThreadPSP.Priority				= System.Threading.ThreadPriority.BelowNormal;
			_copyThreadPSP.Name					= "PSPFeeder_copyThread";
			_copyThreadPSP.Start();
		}

		#endregion copy events

		#region copy to vd
		/// <summary>
		/// Runs on the copy thread and forwards to the version that marshals to the UI thread.
		/// </summary>
		private void _ctpsp_OnAllCopyingComplete(object sender, CopyEventArgs cea)
		{
			_ctpsp_OnAllCopyingComplete_THRDSAFE(cea);
		}

		private delegate void CallBackThreadSafe();
		/// <summary>
		/// Matches the _THRDSAFE handlers, so they can pass themselves to Invoke.
		/// </summary>
		private delegate void CallBackThreadSafeWithCCE(CopyEventArgs cea);

		/// <summary>
		/// Off the UI thread, it re-invokes itself through Invoke and returns. On the UI thread, it
		/// hides the progress panel, deletes the drag sources that were copied, refreshes the demo
		/// count and flags the tree for rebuilding.
		/// </summary>
		private void _ctpsp_OnAllCopyingComplete_THRDSAFE(CopyEventArgs cea)
		{
			if (this.InvokeRequired)
			{
				// If this is still not the right thread then
				// specify the current method as a callback.
				try
				{
					CallBackThreadSafeWithCCE cb	= new CallBackThreadSafeWithCCE(_ctpsp_OnAllCopyingComplete_THRDSAFE);
					// Invoke blocks the copy thread until the UI thread has run this method. Any
					// exception, such as one from a disposed control, is swallowed.
					this.Invoke(cb, new object[] {cea});
				}
				catch(Exception )
				{
				}
			}
			else
			{
				// This is the correct thread !!!
				this.panelCopyProgress.Visible = false;
				this.progressBarCopy.Maximum = 0;
				// Dragged files are deleted only after the whole batch has finished copying, and
				// only those whose copy landed, which turns the copy into a move. Each deletion gives
				// back one demo copy, so a move inside the card costs no quota.
				foreach(string de in this._pathsToDelete)
				{
					if(!_ctpsp.copiedSources.Contains(de))
					{
						continue;
					}
					_currentCopyQuota ++;
					// Each deleted drag source gives back the copy charged for it, so a move
					// within the device leaves the quota where it was.
					File.Delete(de);
				}
				updateDemoCount();
				// Cleared so the next batch cannot delete these paths again.
				_pathsToDelete.Clear();
				// The tree is rebuilt by timerRefresh_Tick, up to 2 seconds later.
				_photosUpdated = true;
			}
		}

		/// <summary>
		/// Runs every 2 seconds on the UI thread and rebuilds the tree only when a copy has
		/// finished since the last tick.
		/// </summary>
		private void timerRefresh_Tick(object sender, System.EventArgs e)
		{
			// Provides an Event driven pre thought repaint
			//
			// Validating the state / selection in the GUI takes place separately :)

			// Initially the timer....
			timerRefresh.Enabled = false;

			if(this._photosUpdated)
			{
				this._photosUpdated = false;
				// photo folder has gained new photos
				// repaint folder to get it up to date ( this
				// runs off a thread signal regarding copy
				// completion.
				if(treeViewPhotos.Nodes.Count > 0)
				{
					// Reselects by name and keeps the root's expansion state.
					this.populatePhotoTree(treeViewPhotos.Nodes[0].IsExpanded, treeViewPhotos.SelectedNode.Text);
				}

			}

			// Finally the timer....
			timerRefresh.Enabled = true;

			if(_isDemo)
			{
				// In demo mode the label text is rewritten on every tick, apart from the
				// _needGUIUpdate flag.
				labelDemoStatus.Text = "DEMO : " + _currentCopyQuota + " photo copies remaining.";
			}
		}

		/// <summary>
		/// Outside demo mode this does nothing, so timerGeneralPurpose never changes the demo label
		/// or buttons.
		/// </summary>
		private void updateDemoCount()
		{
			if(!_isDemo)
			{
				return;
			}

			// Flags the update to come later...
			_needGUIUpdate = true;
			
		}

		// A general purpose timer for presentation refresh and kindred activities
		private void timerGeneralPurpose_Tick(object sender, System.EventArgs e)
		{
			// Enabled in the designer and ticks every second; it does nothing unless
			// updateDemoCount has set the flag.
			if(!_needGUIUpdate)
			{
				return;
			}

			_needGUIUpdate = false;

			// At zero the add and create labels are disabled. This method only disables them; the
			// other branch changes only the text.
			if(_currentCopyQuota <= 0)
			{
				this.labelDemoStatus.Text = "DEMO : You cannot copy any more photos to your PSP";
				this.labelAddFolder.Enabled		= false;
				this.labelCreateFolder.Enabled	= false;
				this.labelAddPhoto.Enabled		= false;
			}
			else
			{
				this.labelDemoStatus.Text = "DEMO : " + _currentCopyQuota + " photo copies remaining.";
			}
			this.Refresh();
		}

		#endregion copy to vd

		#region File Handling

		/// <summary>
		/// Copies the chosen files into the folder of the selected tree node, whose Tag is the
		/// target path.
		/// </summary>
		private void buttonAddPhoto_Click(object sender, System.EventArgs e)
		{
			if(openFileDialog1.ShowDialog(this) == DialogResult.OK)
			{
				string [] files			= openFileDialog1.FileNames;
				ArrayList pictures		= new ArrayList(files);
				copyPhotoToPSP(ref pictures,(string)this.treeViewPhotos.SelectedNode.Tag);
			}
		}




		#region copy to VD

		private void _ctpsp_OnCopyTrackStart(object sender, CopyEventArgs cea)
		{
			_ctpsp_OnCopyTrackStart_THRDSAFE(cea);
		}

		/// <summary>
		/// Off the UI thread, it re-invokes itself. On the UI thread, it shows progress;
		/// TrackNumber 3 of TotalTracks 10 reads "Copying photo 3 of 10".
		/// </summary>
		private void _ctpsp_OnCopyTrackStart_THRDSAFE(CopyEventArgs cea)
		{
			if (this.InvokeRequired)
			{
				// If this is still not the right thread then
				// specify the current method as a callback.
				try
				{
					CallBackThreadSafeWithCCE cb	= new CallBackThreadSafeWithCCE(_ctpsp_OnCopyTrackStart_THRDSAFE);
					this.Invoke(cb, new object[] {cea});
				}
				catch(Exception )
				{
				}
			}
			else
			{
				this.panelCopyProgress.Visible = true;
				// Maximum is set before Value so that the new value is within the bar's range.
				this.progressBarCopy.Maximum = cea.TotalTracks;
				this.progressBarCopy.Value = cea.TrackNumber;
				this.labelCopyProgress.Text = "Copying photo " + cea.TrackNumber + " of " + cea.TotalTracks;
				
				if(_isDemo)
				{
					updateDemoCount();
				}
				this.Refresh();
			}
		}
		#endregion copy to vd
	#endregion


		#endregion

		/// <summary>
		/// On a folder item, the tree is rebuilt with the node of the same name selected; on a
		/// file, the photo opens in a viewer window.
		/// </summary>
		private void listViewPhotos_DoubleClick(object sender, System.EventArgs e)
		{
			if(listViewPhotos.SelectedItems.Count > 0)
			{
				string path = (string)listViewPhotos.SelectedItems[0].Tag;
				if(Directory.Exists(path))
				{
					this.populatePhotoTree(true,listViewPhotos.SelectedItems[0].Text);
					return;
				}

				displayPicture((string)listViewPhotos.SelectedItems[0].Tag);
			}
		}

		/// <summary>
		/// A missing or unreadable file shows nothing. The bitmap is cloned and the stream closed
		/// before the viewer gets its own copy.
		/// </summary>
		private void displayPicture(string path)
		{
			// Utilize a separated out CodeBehind class to open a new window
			// and display a photo inthere ...
			CPictureView pv = new CPictureView();
			
			// The file must exist to be displayed...
			if(!File.Exists(path))
			{
				return;
			}
			FileStream fs = null;
			Bitmap bmp = null;
			try
			{
				fs = new FileStream(path, FileMode.Open);
				Bitmap origBitmap = new Bitmap(fs, false);
				bmp = (Bitmap)origBitmap.Clone();
				origBitmap.Dispose();
				origBitmap = null;
				fs.Close();
			}
			catch(Exception )
			{
				// A file that cannot be read as an image is not shown.
				if(fs != null)
				{
					fs.Close();
				}
				return;
			}
			if(bmp != null)
			{
				pv.displayedImage = new Bitmap(bmp);
				pv.Show();
			}

			
		}


		/// <summary>
		/// Previews only file items; folders leave the preview as it is.
		/// </summary>
		private void listViewPhotos_Click(object sender, System.EventArgs e)
		{
			if(listViewPhotos.SelectedItems.Count > 0)
			{
				if(File.Exists((string)listViewPhotos.SelectedItems[0].Tag))
				{
					this.loadPreviewImage((string)listViewPhotos.SelectedItems[0].Tag);
				}
			}
		}

		/// <summary>
		/// Shows a cloned bitmap, so the stream can be closed; a file that cannot be read clears
		/// the preview.
		/// </summary>
		private void loadPreviewImage(string path)
		{

			if(!File.Exists(path))
			{
				return;
			}

			this.Cursor = Cursors.WaitCursor;
			FileStream fs	= null;
			try
			{
				Bitmap bmp		= null;
				fs				= new FileStream(path, FileMode.Open);
				Bitmap orig		= new Bitmap(fs, false);
				bmp				= (Bitmap)orig.Clone();
				orig.Dispose();
				orig			= null;
				fs.Close();
				this.pictureBoxPreview.Image = bmp;
			}
			catch(Exception )
			{
				this.pictureBoxPreview.Image = null;
				if(fs != null)
				{
					fs.Close();
				}
			}

			this.Cursor = Cursors.Default;
		}

		private void listViewPhotos_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Every item action follows whether anything is selected; wallpaper is narrowed to
			// files below.
			labelDelete.Enabled = (this.listViewPhotos.SelectedItems.Count == 0 ? false : true);
			labelSetWallpaper.Enabled = (this.listViewPhotos.SelectedItems.Count == 0 ? false : true);
			menuItemRename.Enabled = (this.listViewPhotos.SelectedItems.Count == 0 ? false : true);
			menuItemDelete.Enabled = (this.listViewPhotos.SelectedItems.Count == 0 ? false : true);
			menuItemWallpaper.Enabled = (this.listViewPhotos.SelectedItems.Count == 0 ? false : true);

			// Loads the preview as a selection change happens, not only on a click.
			this.listViewPhotos_Click(this, new System.EventArgs());

			// If the selection is a file, then set the wallpaper functionality
			// to be enabled...
			if(this.listViewPhotos.SelectedItems.Count > 0)
			{
				string tag = this.listViewPhotos.SelectedItems[0].Tag as string;
				if(File.Exists(tag))
				{
					this.labelSetWallpaper.Enabled = true;
					this.menuItemWallpaper.Enabled = true;
				}
				else
				{
					this.labelSetWallpaper.Enabled = false;
					this.menuItemWallpaper.Enabled = false;
				}
			}
		}

		#region Deletion & Rename management

		/// <summary>
		/// Redirect delete request to file / folder specific handler routine
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void buttonDelete_Click(object sender, System.EventArgs e)
		{
			// The toolbar delete, the menu delete and the Delete key all end in
			// handleListTrackItemDelete.
			this.menuItemDelete_Click(this, new System.EventArgs());
		}

		/// <summary>
		/// Redirect delete request to file / folder specific handler routine
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemDelete_Click(object sender, System.EventArgs e)
		{
			handleListTrackItemDelete();
		}

		/// <summary>
		/// Delete the selection when the delete key is released
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewPhotos_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Delete)
			{
				handleListTrackItemDelete();
			}
		}

		/// <summary>
		/// Handle deletion of files and folders from the psp
		/// </summary>
		private void handleListTrackItemDelete()
		{
			// Each selected item is deleted from disk; folders go with their contents, and any
			// failure there is ignored. The tree is then rebuilt, which refills the list.
			if(this.listViewPhotos.SelectedItems.Count <= 0)
			{
				return;
			}

			// Okay on all the items in the list view:
			string path		= "";
			foreach(ListViewItem lvItem in listViewPhotos.SelectedItems)
			{
				this.Cursor = Cursors.WaitCursor;
				path		= (string)lvItem.Tag;
				if(Directory.Exists(path))
				{
					try
					{
						Directory.Delete(path,true);
					}
					catch(Exception )
					{}
				}
				else
				{
					File.Delete(path);
				}
				
			}
			this.pictureBoxPreview.Image		= null;
		
			// The rebuild keeps the current folder selected by name and refills the list.
			populatePhotoTree(treeViewPhotos.Nodes[0].IsExpanded, treeViewPhotos.SelectedNode.Text);

			this.Cursor = Cursors.Default;
		}



		/// <summary>
		/// Rename the selected track / folder requiring
		/// specialized management for each type...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuItemRename_Click(object sender, System.EventArgs e)
		{
			// Get the selected item and set into edit mode:
			if(listViewPhotos.SelectedItems.Count <= 0)
			{
				return;
			}
			// Saves the text for the rejection path, then starts in-place editing.
			this._preEditText			= listViewPhotos.SelectedItems[0].Text;
			this.listViewPhotos.SelectedItems[0].BeginEdit();
		}

		/// <summary>
		/// On begin of Label Edit
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewPhotos_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			if(listViewPhotos.SelectedItems.Count <= 0)
			{
				return;
			}
			this._preEditText			= listViewPhotos.SelectedItems[0].Text;
		}

		/// <summary>
		/// On end of label edit....
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void listViewPhotos_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// A null label means the edit was cancelled or left unchanged, so nothing is renamed.
			if(e.Label == null)
			{
				return;
			}
			// Names that cannot be file names are rejected, as names that already exist are below
			if(e.Label.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			{
				timerInvalidRenameCorrection.Enabled = true;
				return;
			}
			string oldPath				= (string)listViewPhotos.SelectedItems[0].Tag;
			// Only the displayed part of the file name is replaced, so the extension stays:
			// "beach.jpg" shown as "beach" and edited to "sunset" becomes "sunset.jpg".
			string newPath				= Path.Combine(Path.GetDirectoryName(oldPath), Path.GetFileName(oldPath).Replace(_preEditText,e.Label));

			// Reject unchanged names and names that already exist
			if((oldPath.ToLower() == newPath.ToLower()) || (File.Exists(newPath)) || (Directory.Exists(newPath)))
			{
				// start the invalid rename corrector
				timerInvalidRenameCorrection.Enabled = true;
				// The timer fires 500 ms later, after the list view has applied the rejected
				// label, then restores the old text and reopens editing.
				return;
			}

			if(Directory.Exists(oldPath))
			{
				if(oldPath != newPath)
				{
					Directory.Move(oldPath,newPath);
					// The Tag is updated so that later actions use the new path, and the tree is
					// rebuilt to show the new name.
					listViewPhotos.SelectedItems[0].Tag = newPath;
					// A renamed folder changes the tree, so it is rebuilt.
					populatePhotoTree(treeViewPhotos.Nodes[0].IsExpanded, treeViewPhotos.SelectedNode.Text);
				}
			}
			else if(File.Exists(oldPath))
			{
				if(oldPath != newPath)
				{
					File.Move(oldPath,newPath);
					// A file rename leaves the folder tree unchanged, so only the Tag is updated.
					listViewPhotos.SelectedItems[0].Tag = newPath;
				}
			}

		}




		#endregion

		#region Event Handlers


		/// <summary>
		/// An empty preview opens nothing; otherwise it follows the double-click path for the
		/// selected item.
		/// </summary>
		private void pictureBoxPreview_Click(object sender, System.EventArgs e)
		{
			// Trigger the Open PhotoViewer dialog..

			// If there's no photo to view, don't try opening an empty photoviewer...
			if(this.pictureBoxPreview.Image == null)
			{
				return;
			}

			listViewPhotos_DoubleClick(this, new System.EventArgs());
		}




		#endregion

		private void splitter1_Move(object sender, System.EventArgs e)
		{
			// Keeps the preview panel square by matching its height to its width.
			this.panelPreview.Height = this.panelPreview.Width;
		}

		#region File Drag and Drop

		/// <summary>
		/// Items dragged from this list are shown as moves; anything else, such as Explorer files,
		/// is shown as a copy.
		/// </summary>
		private void listViewPhotos_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.Copy;
			}
		}


		/// <summary>
		/// Only files can be dragged; folder items start no drag.
		/// </summary>
		private void listViewPhotos_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			// Identify the object being dragged... disallow folders being dragged
			ListViewItem item = e.Item as ListViewItem;
			if(item == null)
			{
				return;
			}
			string tag = (string)item.Tag;

			// Do check if the object being dragged is a folder...
			if(Directory.Exists(tag))
			{
				return;
			}
			this.DoDragDrop(e.Item, DragDropEffects.Move);
		}

		private void listViewPhotos_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// With no device the toolbar panel is disabled, and drops are ignored.
			if(!panelPhotoControls.Enabled)
			{
				return;
			}
			System.Drawing.Point client		= this.listViewPhotos.PointToClient(new Point(e.X, e.Y));

			int nX					= client.X;
            int nY					= this.listViewPhotos.PointToClient(new Point(e.Y, e.Y)).Y;

			// Clear any previously tried files which are being deleted...
			_pathsToDelete.Clear();

			// The item under the drop point, if any, is the drop target.
			ListViewItem item				= this.listViewPhotos.GetItemAt(nX, nY);
			IDataObject d					= e.Data;
			object fileD					= d.GetData(DataFormats.FileDrop);
			if(fileD != null)
			{
				// Explorer drops can hold both files and folders, and copyPhotoToPSP handles
				// either kind.
				ArrayList pix				= new ArrayList((Array)fileD);
				// A drop on a photo goes into the selected folder, as a drop on empty space does.
				if(item == null || !Directory.Exists((string)item.Tag))
				{
					copyPhotoToPSP(ref pix, (string)treeViewPhotos.SelectedNode.Tag);
				}
				else
				{
					copyPhotoToPSP(ref pix,(string)item.Tag);
				}
			}
			else if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem",false))
			{
				// A list item is moved only when dropped on a folder item; a drop anywhere else
				// returns before anything is copied.
				ListViewItem dragged = e.Data.GetData("System.Windows.Forms.ListViewItem", false) as ListViewItem;
				if(dragged != null)
				{
					ArrayList items = new ArrayList();
					items.Add((string)dragged.Tag);
					if(item == null)
					{
						// Something like begin drag and drop outside of the list view...
						return;
					}
					if(!Directory.Exists((string)item.Tag))
					{
						return;
					}
					copyPhotoToPSP(ref items, (string)item.Tag);

					// Copy operation has taken place without a critical exception...
					// delete the source file
					// Can't use the file items collection as this gets re-cognstructed by the
					// drag drop routine :-(
					_pathsToDelete.AddRange(items);
				}
			}
		}

		/// <summary>
		/// Same effect rules as the list view.
		/// </summary>
		private void treeViewPhotos_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem", false))
			{
				e.Effect = DragDropEffects.Move;
			}
			else
			{
				e.Effect = DragDropEffects.Copy;
			}
		}

		/// <summary>
		/// Like the list drop, except that the target is the node under the pointer, or the root
		/// node when there is none.
		/// </summary>
		private void treeViewPhotos_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			System.Drawing.Point client		= this.treeViewPhotos.PointToClient(new Point(e.X, e.Y));

			int nX					= client.X;
            int nY					= this.treeViewPhotos.PointToClient(new Point(e.Y, e.Y)).Y;

			// Without a device the tree is empty and there is no folder to drop into.
			if(treeViewPhotos.Nodes.Count == 0)
			{
				return;
			}

			// Clear any previously tried files which are being deleted...
			_pathsToDelete.Clear();

			// Node hit-testing uses client coordinates.
			TreeNode node					= this.treeViewPhotos.GetNodeAt(nX, nY);
			
			// default to the top level node if no node selected...
			if(node == null)
			{
				// Drops outside any node go to the root photo folder.
				node = treeViewPhotos.Nodes[0];
			}

			IDataObject d					= e.Data;
			object fileD					= d.GetData(DataFormats.FileDrop);
			if(fileD != null)
			{
				ArrayList pix				= new ArrayList((Array)fileD);
				copyPhotoToPSP(ref pix, (string)node.Tag);
			}
			else if(e.Data.GetDataPresent("System.Windows.Forms.ListViewItem",false))
			{
				ListViewItem dragged = e.Data.GetData("System.Windows.Forms.ListViewItem", false) as ListViewItem;
				if(dragged != null)
				{
					ArrayList items = new ArrayList();
					items.Add((string)dragged.Tag);
					// Any node accepts an item drag, and the source is deleted once it has been
					// copied.
					copyPhotoToPSP(ref items, (string)node.Tag);

					// Copy operation has taken place without a critical exception...
					// delete the source file
					// Can't use the file items collection as this gets re-cognstructed by the
					// drag drop routine :-(
					_pathsToDelete.AddRange(items);
				}
			}
		}

		#endregion


		private void buttonCreateFolder_Click(object sender, System.EventArgs e)
		{
			// Same path as the Create Folder menu item.
			this.menuItemCreateFolder_Click(this, new System.EventArgs());
		}

		private void timerInvalidRenameCorrection_Tick(object sender, System.EventArgs e)
		{
			// A one-shot timer: switched off first so the correction runs once for each rejected
			// edit.
			timerInvalidRenameCorrection.Enabled		 = false;
			// Trigger the correction...
			listViewPhotos.SelectedItems[0].Text		 = this._preEditText;
			listViewPhotos.LabelEdit					 = true;
			listViewPhotos.SelectedItems[0].BeginEdit();
		}

		#region Display Management

		private void comboBoxView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// "Details" shows the details view, and anything else shows large icons. The choice is
			// saved to "ph_view", which the constructor and timerStartUp read back.
			if((string)comboBoxView.SelectedItem == "Details")
			{
				listViewPhotos.View = View.Details;
			}
			else
			{
				listViewPhotos.View = View.LargeIcon;
			} 
			CRegEntry.setKeyValue("ph_view", comboBoxView.SelectedItem);
		}

		/// <summary>
		/// Empties the tree and list, disables the toolbar and sets both paths to "", so
		/// populatePhotoTree does nothing until pspPath is set again.
		/// </summary>
		public void pspDisconnected()
		{
			this.treeViewPhotos.Nodes.Clear();
			this.listViewPhotos.Items.Clear();
			this.labelDelete.Enabled = false;
			this.panelPhotoControls.Enabled = false;
			this._pspPath = "";
			this._pspRootPhotos = "";
		}
		#endregion

		#region MouseOver Events 

		private void labelCreateFolder_MouseEnter(object sender, System.EventArgs e)
		{
			// Each MouseEnter shows the hover image and the matching MouseLeave restores the
			// normal one.
			this.labelCreateFolder.Image = this.createfolder_hover;
		}

		private void labelCreateFolder_MouseLeave(object sender, System.EventArgs e)
		{
			this.labelCreateFolder.Image = this.createfolder;
		}

		private void labelAddFolder_MouseEnter(object sender, System.EventArgs e)
		{
			this.labelAddFolder.Image = this.addfolder_hover;
		}

		private void labelAddFolder_MouseLeave(object sender, System.EventArgs e)
		{
			this.labelAddFolder.Image = this.addfolder;
		}

		private void labelAddPhoto_MouseEnter(object sender, System.EventArgs e)
		{
			this.labelAddPhoto.Image = this.addphoto_hover;
		}

		private void labelAddPhoto_MouseLeave(object sender, System.EventArgs e)
		{
			this.labelAddPhoto.Image = this.addphoto;
		}

		private void labelDelete_MouseEnter(object sender, System.EventArgs e)
		{
			this.labelDelete.Image = this.delete_hover;
		}

		private void labelDelete_MouseLeave(object sender, System.EventArgs e)
		{
			this.labelDelete.Image = this.delete;
		}
		#endregion

		/// <summary>
		/// Sets the selected file as a stretched desktop wallpaper. A file that cannot be read as
		/// an image sets nothing and restores the cursor.
		/// </summary>
		private void labelSetWallpaper_Click(object sender, System.EventArgs e)
		{
			if(this.listViewPhotos.SelectedItems.Count == 0)
			{
				return;
			}

			this.Cursor = Cursors.WaitCursor;

			// Returns before the cursor is reset, so it stays as a wait cursor.
			string file = this.listViewPhotos.SelectedItems[0].Tag as string;
			if(file == null)
			{
				return;
			}
			// The bitmap is cloned and the stream closed before the image is handed to
			// Wallpaper.Set; a file that cannot be read as an image sets nothing.
			FileStream fs = null;
			Image im;
			try
			{
				fs = new FileStream(file, FileMode.Open);
				Bitmap instance = new Bitmap(fs, false);
				im			= (Bitmap)instance.Clone();
				instance.Dispose();
				instance = null;
				fs.Close();
			}
			catch(Exception )
			{
				if(fs != null)
				{
					fs.Close();
				}
				this.Cursor = Cursors.Default;
				return;
			}
			// The cloned image is passed by ref and the stream is already closed, so the file on
			// the device is not held open.
			Wallpaper.Set(ref im, Wallpaper.Style.Stretched);

			this.Cursor = Cursors.Default;
		}

		private void labelSetWallpaper_MouseEnter(object sender, System.EventArgs e)
		{
			this.labelSetWallpaper.Image = this.wallpaper_hover;
		}

		private void labelSetWallpaper_MouseLeave(object sender, System.EventArgs e)
		{
			this.labelSetWallpaper.Image = this.wallpaper;
		}

		/// <summary>
		/// The root offers Add and Create Folder, and child folders offer only Delete. The root is
		/// the first node, whichever node is scrolled to the top.
		/// </summary>
		private void contextMenuStripTreeView_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Everything starts disabled, so with no selected node the menu offers nothing.
			this.addFolderToolStripMenuItemTreeView.Enabled		= false;
			this.createFolderToolStripMenuItemTreeView.Enabled	= false;
			this.deleteToolStripMenuItemTreeView.Enabled			= false;
			if(this.treeViewPhotos.SelectedNode != null)
			{
				if(treeViewPhotos.SelectedNode != this.treeViewPhotos.Nodes[0])
				{
					this.deleteToolStripMenuItemTreeView.Enabled		= true;
				}
				else
				{
					this.addFolderToolStripMenuItemTreeView.Enabled		= true;
					this.createFolderToolStripMenuItemTreeView.Enabled	= true;
				}
			}
		}

		private void treeViewPhotos_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Selects the node under the pointer on any button press, so a right-click context
			// menu acts on the node that was clicked.
			TreeNode node = this.treeViewPhotos.GetNodeAt(e.X, e.Y);
			if(node != null)
			{
				this.treeViewPhotos.SelectedNode = node;
			}
		}

		private void createFolderToolStripMenuItemTreeView_Click(object sender, System.EventArgs e)
		{
			this.buttonCreateFolder_Click(this, new EventArgs());
		}

		private void addFolderToolStripMenuItemTreeView_Click(object sender, System.EventArgs e)
		{
			this.addFolder_Click(this, new EventArgs());
		}

		private void deleteToolStripMenuItemTreeView_Click(object sender, System.EventArgs e)
		{
			// The root cannot be deleted from here. A child folder is removed with its contents,
			// any failure is ignored, and the tree is rebuilt with the root selected.
			if(this.treeViewPhotos.SelectedNode == null || this.treeViewPhotos.SelectedNode == this.treeViewPhotos.Nodes[0])
			{
				return;
			}
			string path = this.treeViewPhotos.SelectedNode.Tag as string;
			if(Directory.Exists(path))
			{
				try
				{
					Directory.Delete(path, true);
				}
				catch(Exception)
				{}
			}
			// Passes the root's own text, so the rebuild selects the root.
			this.populatePhotoTree(this.treeViewPhotos.Nodes[0].IsExpanded, this.treeViewPhotos.Nodes[0].Text);
		}
	}
}
