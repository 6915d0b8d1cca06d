/*
 * Manages PSP saved-game data and installed games inside a two-tab user control. Setting pspPath
 * to an existing folder fills the PSP list from PSP\SAVEDATA, the computer list from a folder
 * under the user's Documents, and the installed list from PSP\GAME. Each game folder becomes a
 * PSPFGamesSaveGamePanel, and its select event turns on the buttons and menu items for that side.
 * Backup, restore and delete handlers collect panels into a Queue of CSavedGameData, copy or
 * delete folders on disk, then rebuild the affected list from disk. pspDisconnected disables the
 * panels and clears the lists and both PSP paths.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using was.utilities;
using was.pspf.games.savegamepanel;

namespace was.pspf.games
{
	/// <summary>
	/// Summary description for pspfgamecontrol.
	/// </summary>
	public class PSPFGamesControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Holds an ArrayList created in the constructor; no other shown code reads it or adds to
		/// it.
		/// </summary>
		private ArrayList _saveGames;
		/// <summary>
		/// The PSP's SAVEDATA folder with a trailing backslash, set by pspPath and nulled by
		/// pspDisconnected; backup strips this prefix from source paths to name the folder on the
		/// computer.
		/// </summary>
		private string _pspGameSaveRoot;
		/// <summary>
		/// Root of the connected PSP as given to pspPath, or null when no PSP is connected; the
		/// add-game handler checks it before installing.
		/// </summary>
		private string _pspPath;
		/// <summary>
		/// Fixed backup folder on the computer, created at construction, so loadSavedGames can list
		/// it even when no backup has been made yet.
		/// </summary>
		private string _computerSaveGameDataPath;
		private bool _isDemo;
		#region Controls
		private System.Windows.Forms.TabControl tabControlGames;
		private System.Windows.Forms.TabPage tabPageSavedGames;
		private System.Windows.Forms.TabPage tabPageGamesInstalled;
		private System.Windows.Forms.Panel panelSavedDataPSP;
		private System.Windows.Forms.Panel panelPSP;
		private System.Windows.Forms.Panel panelPSPTop;
		private System.Windows.Forms.Panel panelComputer;
		private System.Windows.Forms.Panel panelComputerTop;
		private System.Windows.Forms.Panel panelSavedDataComputer;
		private System.Windows.Forms.Panel panelCenter;
		private System.Windows.Forms.Panel panelGameSaveDataControls;
		private System.Windows.Forms.Panel panelGameSaveNavigation;
		private System.Windows.Forms.Button buttonBackUpAll;
		private System.Windows.Forms.Button buttonRestoreAll;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label labelDataOnPC;
		private System.Windows.Forms.Label labelbackup;
		private System.Windows.Forms.Label labelrestore;
		private System.Windows.Forms.Button buttonDeleteOnPSP;
		private System.Windows.Forms.Button buttonDeleteOnComputer;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelControls;
		private System.Windows.Forms.Panel panelInstalledGames;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonDeleteGame;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Panel panelSavedGames;
		private System.Windows.Forms.Panel panelSaveGameIntro;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ContextMenu contextMenuPSPSide;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.ContextMenu contextMenuComputerSide;
		private System.Windows.Forms.MenuItem menuItemRestoreFromPC;
		private System.Windows.Forms.MenuItem menuItemRestoreAllFromPC;
		private System.Windows.Forms.MenuItem menuItemDeleteFromPC;
		private System.Windows.Forms.MenuItem menuItem8;
		#endregion
		#region Constructors etc
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip toolTips;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;


		public PSPFGamesControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			_saveGames = new ArrayList();
			// Builds "<Documents>\PSP Saved Game Data"; CreateDirectory does nothing if the folder
			// already exists.
			_computerSaveGameDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\PSP Saved Game Data";
			Directory.CreateDirectory(_computerSaveGameDataPath);

			this.toolTips.SetToolTip(this.buttonBackUpAll,"Copy all saved game data to your PC.");
			this.toolTips.SetToolTip(this.buttonDeleteOnPSP,"Delete selected game data from your PSP.");
			this.toolTips.SetToolTip(this.labelbackup,"Back up selected game data to your PC.");
			this.toolTips.SetToolTip(this.labelrestore,"Restore selected game data to your PSP.");
			this.toolTips.SetToolTip(this.buttonDeleteOnComputer,"Delete selected game data from your PC.");
			this.toolTips.SetToolTip(this.buttonRestoreAll,"Restore all game data to your PSP.");
			this.toolTips.SetToolTip(this.buttonAdd,"Install a new game onto your PSP.");
			this.toolTips.SetToolTip(this.buttonDeleteGame,"Remove selected game from your PSP.");
		}
		/// <summary>
		/// Returns the control to its no-device state: action panels disabled, all three lists
		/// emptied, paths nulled. Setting pspPath again restores everything.
		/// </summary>
		public void pspDisconnected()
		{
			panelGameSaveDataControls.Enabled = false;
			panelGameSaveNavigation.Enabled   = false;
			panelCenter.Enabled				  = false;
			
			panelSavedDataComputer.Controls.Clear();
			panelSavedDataPSP.Controls.Clear();

			panelControls.Enabled             = false;
			panelInstalledGames.Controls.Clear();
			_pspPath			= null;
			_pspGameSaveRoot	= null;
		}
		/// <summary>
		/// Write-only; a path that does not exist is ignored and leaves the current state
		/// unchanged. The PSP list must be loaded before the computer list because loadSavedGames
		/// turns on the shared action panels only when a root exists.
		/// </summary>
		public string pspPath
		{
			set
			{
				if(Directory.Exists(value))
				{
					_pspPath = value;
					// Gets a trailing backslash, so removing this prefix from a save folder's full
					// path leaves just the folder name.
					_pspGameSaveRoot = _pspPath + @"\PSP\SAVEDATA\";
					this.loadSavedGames(_pspGameSaveRoot,panelSavedDataPSP);
					this.loadSavedGames(_computerSaveGameDataPath,panelSavedDataComputer);
					loadInstalledGames();
				}
			}
		}
		public void initiateGameControl(bool demo)
		{
			this._isDemo = demo;
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Code Generated by the Designer
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PSPFGamesControl));
			this.tabControlGames = new System.Windows.Forms.TabControl();
			this.tabPageSavedGames = new System.Windows.Forms.TabPage();
			this.panelSavedGames = new System.Windows.Forms.Panel();
			this.panelGameSaveNavigation = new System.Windows.Forms.Panel();
			this.panelCenter = new System.Windows.Forms.Panel();
			this.labelrestore = new System.Windows.Forms.Label();
			this.labelbackup = new System.Windows.Forms.Label();
			this.panelPSP = new System.Windows.Forms.Panel();
			this.panelSavedDataPSP = new System.Windows.Forms.Panel();
			this.contextMenuPSPSide = new System.Windows.Forms.ContextMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.panelPSPTop = new System.Windows.Forms.Panel();
			this.label3 = new System.Windows.Forms.Label();
			this.panelComputer = new System.Windows.Forms.Panel();
			this.panelSavedDataComputer = new System.Windows.Forms.Panel();
			this.contextMenuComputerSide = new System.Windows.Forms.ContextMenu();
			this.menuItemRestoreFromPC = new System.Windows.Forms.MenuItem();
			this.menuItemRestoreAllFromPC = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteFromPC = new System.Windows.Forms.MenuItem();
			this.panelComputerTop = new System.Windows.Forms.Panel();
			this.labelDataOnPC = new System.Windows.Forms.Label();
			this.panelGameSaveDataControls = new System.Windows.Forms.Panel();
			this.buttonDeleteOnComputer = new System.Windows.Forms.Button();
			this.buttonDeleteOnPSP = new System.Windows.Forms.Button();
			this.buttonRestoreAll = new System.Windows.Forms.Button();
			this.buttonBackUpAll = new System.Windows.Forms.Button();
			this.panelSaveGameIntro = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.tabPageGamesInstalled = new System.Windows.Forms.TabPage();
			this.panelInstalledGames = new System.Windows.Forms.Panel();
			this.panelControls = new System.Windows.Forms.Panel();
			this.buttonDeleteGame = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			this.tabControlGames.SuspendLayout();
			this.tabPageSavedGames.SuspendLayout();
			this.panelSavedGames.SuspendLayout();
			this.panelGameSaveNavigation.SuspendLayout();
			this.panelCenter.SuspendLayout();
			this.panelPSP.SuspendLayout();
			this.panelPSPTop.SuspendLayout();
			this.panelComputer.SuspendLayout();
			this.panelComputerTop.SuspendLayout();
			this.panelGameSaveDataControls.SuspendLayout();
			this.panelSaveGameIntro.SuspendLayout();
			this.tabPageGamesInstalled.SuspendLayout();
			this.panelControls.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlGames
			// 
			this.tabControlGames.Controls.Add(this.tabPageSavedGames);
			this.tabControlGames.Controls.Add(this.tabPageGamesInstalled);
			this.tabControlGames.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlGames.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tabControlGames.ImageList = this.imageList1;
			this.tabControlGames.Location = new System.Drawing.Point(0, 0);
			this.tabControlGames.Multiline = true;
			this.tabControlGames.Name = "tabControlGames";
			this.tabControlGames.SelectedIndex = 0;
			this.tabControlGames.Size = new System.Drawing.Size(744, 464);
			this.tabControlGames.TabIndex = 0;
			// 
			// tabPageSavedGames
			// 
			this.tabPageSavedGames.Controls.Add(this.panelSavedGames);
			this.tabPageSavedGames.Controls.Add(this.panelSaveGameIntro);
			this.tabPageSavedGames.ImageIndex = 0;
			this.tabPageSavedGames.Location = new System.Drawing.Point(4, 23);
			this.tabPageSavedGames.Name = "tabPageSavedGames";
			this.tabPageSavedGames.Size = new System.Drawing.Size(736, 437);
			this.tabPageSavedGames.TabIndex = 0;
			this.tabPageSavedGames.Text = "Saved Game Data";
			// 
			// panelSavedGames
			// 
			this.panelSavedGames.Controls.Add(this.panelGameSaveNavigation);
			this.panelSavedGames.Controls.Add(this.panelGameSaveDataControls);
			this.panelSavedGames.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSavedGames.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panelSavedGames.Location = new System.Drawing.Point(0, 24);
			this.panelSavedGames.Name = "panelSavedGames";
			this.panelSavedGames.Size = new System.Drawing.Size(736, 413);
			this.panelSavedGames.TabIndex = 7;
			// 
			// panelGameSaveNavigation
			// 
			this.panelGameSaveNavigation.Controls.Add(this.panelCenter);
			this.panelGameSaveNavigation.Controls.Add(this.panelPSP);
			this.panelGameSaveNavigation.Controls.Add(this.panelComputer);
			this.panelGameSaveNavigation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGameSaveNavigation.Location = new System.Drawing.Point(0, 32);
			this.panelGameSaveNavigation.Name = "panelGameSaveNavigation";
			this.panelGameSaveNavigation.Size = new System.Drawing.Size(736, 381);
			this.panelGameSaveNavigation.TabIndex = 6;
			// 
			// panelCenter
			// 
			this.panelCenter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelCenter.BackgroundImage")));
			this.panelCenter.Controls.Add(this.labelrestore);
			this.panelCenter.Controls.Add(this.labelbackup);
			this.panelCenter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelCenter.Enabled = false;
			this.panelCenter.Location = new System.Drawing.Point(336, 0);
			this.panelCenter.Name = "panelCenter";
			this.panelCenter.Size = new System.Drawing.Size(56, 381);
			this.panelCenter.TabIndex = 4;
			// 
			// labelrestore
			// 
			this.labelrestore.BackColor = System.Drawing.Color.Transparent;
			this.labelrestore.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelrestore.Enabled = false;
			this.labelrestore.Image = ((System.Drawing.Image)(resources.GetObject("labelrestore.Image")));
			this.labelrestore.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelrestore.Location = new System.Drawing.Point(6, 90);
			this.labelrestore.Name = "labelrestore";
			this.labelrestore.Size = new System.Drawing.Size(44, 40);
			this.labelrestore.TabIndex = 1;
			this.labelrestore.Text = "Restore";
			this.labelrestore.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelrestore.Click += new System.EventHandler(this.labelrestore_Click);
			// 
			// labelbackup
			// 
			this.labelbackup.BackColor = System.Drawing.Color.Transparent;
			this.labelbackup.Cursor = System.Windows.Forms.Cursors.Hand;
			this.labelbackup.Enabled = false;
			this.labelbackup.Image = ((System.Drawing.Image)(resources.GetObject("labelbackup.Image")));
			this.labelbackup.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
			this.labelbackup.Location = new System.Drawing.Point(6, 36);
			this.labelbackup.Name = "labelbackup";
			this.labelbackup.Size = new System.Drawing.Size(44, 40);
			this.labelbackup.TabIndex = 0;
			this.labelbackup.Text = "Backup";
			this.labelbackup.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.labelbackup.Click += new System.EventHandler(this.labelbackup_Click);
			// 
			// panelPSP
			// 
			this.panelPSP.Controls.Add(this.panelSavedDataPSP);
			this.panelPSP.Controls.Add(this.panelPSPTop);
			this.panelPSP.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelPSP.Location = new System.Drawing.Point(0, 0);
			this.panelPSP.Name = "panelPSP";
			this.panelPSP.Size = new System.Drawing.Size(336, 381);
			this.panelPSP.TabIndex = 2;
			// 
			// panelSavedDataPSP
			// 
			this.panelSavedDataPSP.AutoScroll = true;
			this.panelSavedDataPSP.AutoScrollMargin = new System.Drawing.Size(0, 5);
			this.panelSavedDataPSP.AutoScrollMinSize = new System.Drawing.Size(0, 5);
			this.panelSavedDataPSP.BackColor = System.Drawing.Color.White;
			this.panelSavedDataPSP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSavedDataPSP.ContextMenu = this.contextMenuPSPSide;
			this.panelSavedDataPSP.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSavedDataPSP.Location = new System.Drawing.Point(0, 32);
			this.panelSavedDataPSP.Name = "panelSavedDataPSP";
			this.panelSavedDataPSP.Size = new System.Drawing.Size(336, 349);
			this.panelSavedDataPSP.TabIndex = 1;
			this.panelSavedDataPSP.Click += new System.EventHandler(this.panelSavedDataPSP_Click);
			// 
			// contextMenuPSPSide
			// 
			this.contextMenuPSPSide.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								this.menuItem1,
																								this.menuItem2,
																								this.menuItem4,
																								this.menuItem3});
			// 
			// menuItem1
			// 
			this.menuItem1.Enabled = false;
			this.menuItem1.Index = 0;
			this.menuItem1.Text = "Back up selected to PC";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.Text = "Back up All to PC";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// menuItem3
			// 
			this.menuItem3.Enabled = false;
			this.menuItem3.Index = 3;
			this.menuItem3.Text = "Delete Selected";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// panelPSPTop
			// 
			this.panelPSPTop.BackColor = System.Drawing.Color.DarkBlue;
			this.panelPSPTop.Controls.Add(this.label3);
			this.panelPSPTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelPSPTop.Location = new System.Drawing.Point(0, 0);
			this.panelPSPTop.Name = "panelPSPTop";
			this.panelPSPTop.Size = new System.Drawing.Size(336, 32);
			this.panelPSPTop.TabIndex = 0;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(8, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 16);
			this.label3.TabIndex = 0;
			this.label3.Text = "Saved Game Data on PSP";
			// 
			// panelComputer
			// 
			this.panelComputer.Controls.Add(this.panelSavedDataComputer);
			this.panelComputer.Controls.Add(this.panelComputerTop);
			this.panelComputer.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelComputer.Location = new System.Drawing.Point(392, 0);
			this.panelComputer.Name = "panelComputer";
			this.panelComputer.Size = new System.Drawing.Size(344, 381);
			this.panelComputer.TabIndex = 3;
			// 
			// panelSavedDataComputer
			// 
			this.panelSavedDataComputer.AutoScroll = true;
			this.panelSavedDataComputer.AutoScrollMargin = new System.Drawing.Size(5, 5);
			this.panelSavedDataComputer.BackColor = System.Drawing.Color.White;
			this.panelSavedDataComputer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelSavedDataComputer.ContextMenu = this.contextMenuComputerSide;
			this.panelSavedDataComputer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelSavedDataComputer.Location = new System.Drawing.Point(0, 32);
			this.panelSavedDataComputer.Name = "panelSavedDataComputer";
			this.panelSavedDataComputer.Size = new System.Drawing.Size(344, 349);
			this.panelSavedDataComputer.TabIndex = 1;
			this.panelSavedDataComputer.Click += new System.EventHandler(this.panelSavedDataComputer_Click);
			// 
			// contextMenuComputerSide
			// 
			this.contextMenuComputerSide.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									 this.menuItemRestoreFromPC,
																									 this.menuItemRestoreAllFromPC,
																									 this.menuItem8,
																									 this.menuItemDeleteFromPC});
			this.contextMenuComputerSide.Popup += new System.EventHandler(this.contextMenuComputerSide_Popup);
			// 
			// menuItemRestoreFromPC
			// 
			this.menuItemRestoreFromPC.Enabled = false;
			this.menuItemRestoreFromPC.Index = 0;
			this.menuItemRestoreFromPC.Text = "Restore Selected";
			this.menuItemRestoreFromPC.Click += new System.EventHandler(this.menuItemRestoreFromPC_Click);
			// 
			// menuItemRestoreAllFromPC
			// 
			this.menuItemRestoreAllFromPC.Index = 1;
			this.menuItemRestoreAllFromPC.Text = "Restore All To PSP";
			this.menuItemRestoreAllFromPC.Click += new System.EventHandler(this.menuItemRestoreAllFromPC_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 2;
			this.menuItem8.Text = "-";
			// 
			// menuItemDeleteFromPC
			// 
			this.menuItemDeleteFromPC.Enabled = false;
			this.menuItemDeleteFromPC.Index = 3;
			this.menuItemDeleteFromPC.Text = "Delete";
			this.menuItemDeleteFromPC.Click += new System.EventHandler(this.menuItemDeleteFromPC_Click);
			// 
			// panelComputerTop
			// 
			this.panelComputerTop.BackColor = System.Drawing.Color.DarkBlue;
			this.panelComputerTop.Controls.Add(this.labelDataOnPC);
			this.panelComputerTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelComputerTop.Location = new System.Drawing.Point(0, 0);
			this.panelComputerTop.Name = "panelComputerTop";
			this.panelComputerTop.Size = new System.Drawing.Size(344, 32);
			this.panelComputerTop.TabIndex = 0;
			// 
			// labelDataOnPC
			// 
			this.labelDataOnPC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelDataOnPC.ForeColor = System.Drawing.Color.White;
			this.labelDataOnPC.Location = new System.Drawing.Point(16, 8);
			this.labelDataOnPC.Name = "labelDataOnPC";
			this.labelDataOnPC.Size = new System.Drawing.Size(200, 16);
			this.labelDataOnPC.TabIndex = 1;
			this.labelDataOnPC.Text = "Saved Game Data on Computer";
			// 
			// panelGameSaveDataControls
			// 
			this.panelGameSaveDataControls.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelGameSaveDataControls.BackgroundImage")));
			this.panelGameSaveDataControls.Controls.Add(this.buttonDeleteOnComputer);
			this.panelGameSaveDataControls.Controls.Add(this.buttonDeleteOnPSP);
			this.panelGameSaveDataControls.Controls.Add(this.buttonRestoreAll);
			this.panelGameSaveDataControls.Controls.Add(this.buttonBackUpAll);
			this.panelGameSaveDataControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelGameSaveDataControls.Enabled = false;
			this.panelGameSaveDataControls.Location = new System.Drawing.Point(0, 0);
			this.panelGameSaveDataControls.Name = "panelGameSaveDataControls";
			this.panelGameSaveDataControls.Size = new System.Drawing.Size(736, 32);
			this.panelGameSaveDataControls.TabIndex = 5;
			// 
			// buttonDeleteOnComputer
			// 
			this.buttonDeleteOnComputer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDeleteOnComputer.Enabled = false;
			this.buttonDeleteOnComputer.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDeleteOnComputer.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeleteOnComputer.Image")));
			this.buttonDeleteOnComputer.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonDeleteOnComputer.Location = new System.Drawing.Point(520, 5);
			this.buttonDeleteOnComputer.Name = "buttonDeleteOnComputer";
			this.buttonDeleteOnComputer.Size = new System.Drawing.Size(112, 23);
			this.buttonDeleteOnComputer.TabIndex = 3;
			this.buttonDeleteOnComputer.Text = "Delete Selection";
			this.buttonDeleteOnComputer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonDeleteOnComputer.Click += new System.EventHandler(this.buttonDeleteOnComputer_Click);
			// 
			// buttonDeleteOnPSP
			// 
			this.buttonDeleteOnPSP.Enabled = false;
			this.buttonDeleteOnPSP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDeleteOnPSP.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeleteOnPSP.Image")));
			this.buttonDeleteOnPSP.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonDeleteOnPSP.Location = new System.Drawing.Point(104, 5);
			this.buttonDeleteOnPSP.Name = "buttonDeleteOnPSP";
			this.buttonDeleteOnPSP.Size = new System.Drawing.Size(112, 23);
			this.buttonDeleteOnPSP.TabIndex = 2;
			this.buttonDeleteOnPSP.Text = "Delete Selection";
			this.buttonDeleteOnPSP.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonDeleteOnPSP.Click += new System.EventHandler(this.buttonDeleteOnPSP_Click);
			// 
			// buttonRestoreAll
			// 
			this.buttonRestoreAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRestoreAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonRestoreAll.Image = ((System.Drawing.Image)(resources.GetObject("buttonRestoreAll.Image")));
			this.buttonRestoreAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonRestoreAll.Location = new System.Drawing.Point(640, 5);
			this.buttonRestoreAll.Name = "buttonRestoreAll";
			this.buttonRestoreAll.Size = new System.Drawing.Size(88, 23);
			this.buttonRestoreAll.TabIndex = 1;
			this.buttonRestoreAll.Text = "Restore All";
			this.buttonRestoreAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonRestoreAll.Click += new System.EventHandler(this.buttonRestoreAll_Click);
			// 
			// buttonBackUpAll
			// 
			this.buttonBackUpAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonBackUpAll.Image = ((System.Drawing.Image)(resources.GetObject("buttonBackUpAll.Image")));
			this.buttonBackUpAll.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonBackUpAll.Location = new System.Drawing.Point(8, 5);
			this.buttonBackUpAll.Name = "buttonBackUpAll";
			this.buttonBackUpAll.Size = new System.Drawing.Size(88, 23);
			this.buttonBackUpAll.TabIndex = 0;
			this.buttonBackUpAll.Text = "Backup All";
			this.buttonBackUpAll.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonBackUpAll.Click += new System.EventHandler(this.buttonBackUpAll_Click);
			// 
			// panelSaveGameIntro
			// 
			this.panelSaveGameIntro.BackColor = System.Drawing.Color.Gray;
			this.panelSaveGameIntro.Controls.Add(this.label2);
			this.panelSaveGameIntro.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelSaveGameIntro.Location = new System.Drawing.Point(0, 0);
			this.panelSaveGameIntro.Name = "panelSaveGameIntro";
			this.panelSaveGameIntro.Size = new System.Drawing.Size(736, 24);
			this.panelSaveGameIntro.TabIndex = 8;
			// 
			// label2
			// 
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(8, 4);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(272, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Back up and restore your PSP Saved Game data.";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabPageGamesInstalled
			// 
			this.tabPageGamesInstalled.Controls.Add(this.panelInstalledGames);
			this.tabPageGamesInstalled.Controls.Add(this.panelControls);
			this.tabPageGamesInstalled.Controls.Add(this.panel1);
			this.tabPageGamesInstalled.ImageIndex = 0;
			this.tabPageGamesInstalled.Location = new System.Drawing.Point(4, 23);
			this.tabPageGamesInstalled.Name = "tabPageGamesInstalled";
			this.tabPageGamesInstalled.Size = new System.Drawing.Size(736, 437);
			this.tabPageGamesInstalled.TabIndex = 1;
			this.tabPageGamesInstalled.Text = "Games Installed";
			// 
			// panelInstalledGames
			// 
			this.panelInstalledGames.AutoScroll = true;
			this.panelInstalledGames.AutoScrollMargin = new System.Drawing.Size(8, 8);
			this.panelInstalledGames.BackColor = System.Drawing.Color.White;
			this.panelInstalledGames.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelInstalledGames.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panelInstalledGames.Location = new System.Drawing.Point(0, 64);
			this.panelInstalledGames.Name = "panelInstalledGames";
			this.panelInstalledGames.Size = new System.Drawing.Size(736, 373);
			this.panelInstalledGames.TabIndex = 2;
			this.panelInstalledGames.Click += new System.EventHandler(this.panelInstalledGames_Click);
			// 
			// panelControls
			// 
			this.panelControls.Controls.Add(this.buttonDeleteGame);
			this.panelControls.Controls.Add(this.buttonAdd);
			this.panelControls.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelControls.Enabled = false;
			this.panelControls.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.panelControls.Location = new System.Drawing.Point(0, 32);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(736, 32);
			this.panelControls.TabIndex = 1;
			// 
			// buttonDeleteGame
			// 
			this.buttonDeleteGame.Enabled = false;
			this.buttonDeleteGame.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonDeleteGame.Image = ((System.Drawing.Image)(resources.GetObject("buttonDeleteGame.Image")));
			this.buttonDeleteGame.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonDeleteGame.Location = new System.Drawing.Point(104, 5);
			this.buttonDeleteGame.Name = "buttonDeleteGame";
			this.buttonDeleteGame.Size = new System.Drawing.Size(112, 23);
			this.buttonDeleteGame.TabIndex = 1;
			this.buttonDeleteGame.Text = "Remove Game";
			this.buttonDeleteGame.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonDeleteGame.Click += new System.EventHandler(this.buttonDeleteGame_Click);
			// 
			// buttonAdd
			// 
			this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonAdd.Image = ((System.Drawing.Image)(resources.GetObject("buttonAdd.Image")));
			this.buttonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.buttonAdd.Location = new System.Drawing.Point(8, 5);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(88, 23);
			this.buttonAdd.TabIndex = 0;
			this.buttonAdd.Text = "Add Game";
			this.buttonAdd.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Gray;
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(736, 32);
			this.panel1.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(264, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Install, View and Delete games on your PSP.";
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Game Package (*.pbp)|*.pbp|All Files|*.*";
			// 
			// PSPFGamesControl
			// 
			this.Controls.Add(this.tabControlGames);
			this.Name = "PSPFGamesControl";
			this.Size = new System.Drawing.Size(744, 464);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.PSPFGamesControl_Resize);
			this.tabControlGames.ResumeLayout(false);
			this.tabPageSavedGames.ResumeLayout(false);
			this.panelSavedGames.ResumeLayout(false);
			this.panelGameSaveNavigation.ResumeLayout(false);
			this.panelCenter.ResumeLayout(false);
			this.panelPSP.ResumeLayout(false);
			this.panelPSPTop.ResumeLayout(false);
			this.panelComputer.ResumeLayout(false);
			this.panelComputerTop.ResumeLayout(false);
			this.panelGameSaveDataControls.ResumeLayout(false);
			this.panelSaveGameIntro.ResumeLayout(false);
			this.tabPageGamesInstalled.ResumeLayout(false);
			this.panelControls.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Rebuilds one list from the subfolders of root. If root does not exist the list is left
		/// as it is and nothing is enabled. Otherwise each subfolder becomes a panel built from its
		/// ICON0.PNG and PARAM.SFO, and the panels are stacked from the top.
		/// </summary>
		public void loadSavedGames(string root,Panel control)
		{
			// Running top position for the next panel. Starting at 5 and adding height plus 10 per
			// panel, three panels 60 high sit at 5, 75 and 145.
			int padding	= 5;
			string[] savegamefolders;
			if(!Directory.Exists(root))
			{
				return;
			}
			this.panelGameSaveDataControls.Enabled	= true;
			this.panelGameSaveNavigation.Enabled	= true;
			this.panelCenter.Enabled				= true;
			// Clearing first means a reload replaces the list instead of adding the same folders
			// again.
			control.Controls.Clear();
			savegamefolders = Directory.GetDirectories(root);
			panelSavedDataPSP.AutoScroll = true;
			panelSavedDataPSP.SetAutoScrollMargin(5,5);
			foreach(string folder in savegamefolders)
			{
				CSavedGameData sgd = new CSavedGameData();
				try
				{
					// The icon is optional, and any error while reading it is swallowed, so the
					// entry is still listed without an image.
					if(System.IO.File.Exists(folder + "\\ICON0.PNG"))
					{
						FileStream fs = null;
						Bitmap bmp = null;
						fs = new FileStream(folder + "\\ICON0.PNG",FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
						Bitmap bitmap = new Bitmap(fs);
					
						// Only the clone is kept: the bitmap read from the stream is disposed and
						// the stream is closed before the clone is stored.
						bmp = (Bitmap)bitmap.Clone();
						bitmap.Dispose();
						fs.Close();
						sgd.GameImage = bmp;
					}
				}
				catch(Exception)
				{
				}
				readSFOFile(folder,ref sgd);
				PSPFGamesSaveGamePanel gsp = new PSPFGamesSaveGamePanel();
				gsp.GameImage = sgd.GameImage;
				gsp.GameName  = sgd.GameName;
				gsp.GameSavePath = sgd.GameSavePath;
				// Setting Parent already adds the panel to control; the Add call below does not
				// create a second entry for it.
				gsp.Parent = control;
				gsp.Top = padding;
				gsp.Left = 5;
				gsp.Width = control.ClientRectangle.Width;
				// Every panel in both save lists reports selection to the same handler, which uses
				// Parent to tell the PSP side from the computer side.
				gsp.OnPanelSelectEvent += new PSPFGamesSaveGamePanel.PanelSelectedEventHandler(gsp_OnPanelSelectEvent);
				control.Controls.Add(gsp);

				padding += gsp.Height + 10;
			}
			// Height follows the folder count at 80 per entry, so three folders give a height of
			// 240. Because the panel docks to fill its parent, the layout engine may override this
			// value.
			control.Size = new Size(control.Width,savegamefolders.Length * 80);
		}

		#region Utility Functions
		/// <summary>
		/// Sets GameSavePath and, when PARAM.SFO exists, GameName. The name is read as ASCII from a
		/// 112-byte field at a fixed offset in the file.
		/// </summary>
		private void readSFOFile(string savegamefolder, ref CSavedGameData sgd)
		{
			// Without PARAM.SFO the entry is still listed by the caller with its folder, so copy
			// and delete actions work on it, but GameName stays unset.
			sgd.GameSavePath = savegamefolder;
			if(!System.IO.File.Exists(savegamefolder + "\\PARAM.SFO"))
			{
				return;
			}
			FileStream fs = new FileStream(savegamefolder + "\\PARAM.SFO",FileMode.Open,FileAccess.Read,FileShare.Read,1000,true);
			
			BinaryReader br = new BinaryReader(fs);
			// Skips to the start of the name field.
			br.ReadBytes(4784);
			
			byte[] gamename = br.ReadBytes(112);

			System.Text.ASCIIEncoding ascii = new System.Text.ASCIIEncoding();
			String str = ascii.GetString(gamename);
			
			// Trim removes the NUL padding from both ends of the fixed-width field.
			sgd.GameName = str.Trim('\0');
			br.Close();
			fs.Close();
		}
		#endregion
		#region EventHandlers
		/// <summary>
		/// Handles a click on a panel in either save list. It first disables that side's selection
		/// actions, then updates selection for every sibling and turns the actions back on if any
		/// panel ends up selected. Panels are matched by GameName, so entries that share a name are
		/// selected together.
		/// </summary>
		private void gsp_OnPanelSelectEvent(object sender, string gamename)
		{
			if(((PSPFGamesSaveGamePanel)sender).Parent == panelSavedDataPSP)
			{
				this.setGUIPSPSideNoSelection();
			}
			else
			{
				this.setGUIPCSideNoSelection();
			}
			foreach(PSPFGamesSaveGamePanel gsp in ((PSPFGamesSaveGamePanel)sender).Parent.Controls)
			{
				// If the Control keky is being pressed, just add to the selection.
				if((Control.ModifierKeys & Keys.Control) == Keys.Control 
					|| (Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					if(gsp.GameName == gamename)
						gsp.IsSelected = true;
				}
				else
				{
					gsp.IsSelected = gsp.GameName == gamename;
				}
				if(gsp.IsSelected)
				{
					if(((PSPFGamesSaveGamePanel)sender).Parent == panelSavedDataPSP)
					{
						this.menuItem1.Enabled = true;
						this.menuItem3.Enabled = true;
						this.buttonDeleteOnPSP.Enabled = true;
						this.labelbackup.Enabled = true;
					}
					else
					{
						this.menuItemDeleteFromPC.Enabled = true;
						this.menuItemRestoreFromPC.Enabled = true;
						this.buttonDeleteOnComputer.Enabled = true;
						this.labelrestore.Enabled = true;
					}
				}
			}
		}
		/// <summary>
		/// Queues every panel on the computer side, selected or not, and restores all of them to
		/// the PSP.
		/// </summary>
		private void buttonRestoreAll_Click(object sender, System.EventArgs e)
		{
			Queue selected = new Queue();
			foreach(PSPFGamesSaveGamePanel gsp in this.panelSavedDataComputer.Controls)
			{
				CSavedGameData sgd = new CSavedGameData();
				sgd.GameSavePath = gsp.GameSavePath;
				sgd.GameName	 = gsp.GameName;
				selected.Enqueue(sgd);
			}
			this.copySaveDataDirectories(ref selected,false);

		}
		#endregion
		#region From PSP to PC
		
		/// <summary>
		/// Hooked to Layout rather than Resize. It gives each side half the width minus 32, so a
		/// width of 744 makes each side 340 and leaves 64 for the filled centre strip.
		/// </summary>
		private void PSPFGamesControl_Resize(object sender, System.EventArgs e)
		{
			this.panelPSP.Width		= this.Width / 2 - 32;
			this.panelComputer.Width	= this.Width / 2 - 32;
		}

		/// <summary>
		/// Backs up only the selected PSP panels. The label is disabled until a selection exists.
		/// </summary>
		private void labelbackup_Click(object sender, System.EventArgs e)
		{
			Queue fromPSP = new Queue();
			fetchSelection(this.panelSavedDataPSP,ref fromPSP);
			this.copySaveDataDirectories(ref fromPSP,true);
		}

		private void labelrestore_Click(object sender, System.EventArgs e)
		{
			Queue toPSP = new Queue();
			this.fetchSelection(this.panelSavedDataComputer,ref toPSP);
			this.copySaveDataDirectories(ref toPSP,false);

		}

		/// <summary>
		/// Appends a CSavedGameData for each selected panel, in list order. It assumes every child
		/// of listPanel is a PSPFGamesSaveGamePanel, which holds because loadSavedGames adds only
		/// those.
		/// </summary>
		private void fetchSelection(Panel listPanel,ref Queue selected)
		{
			foreach (PSPFGamesSaveGamePanel gsp in listPanel.Controls)
			{
				if(gsp.IsSelected)
				{
					CSavedGameData sgd = new CSavedGameData();
					sgd.GameSavePath = gsp.GameSavePath;	
					sgd.GameName     = gsp.GameName;
					selected.Enqueue(sgd);
				}
			}
		}
		/// <summary>
		/// Copies the contents of the given queue to _computerSaveGameDataPath when backing up, or to the PSP when restoring
		/// </summary>
		private void copySaveDataDirectories(ref Queue dataQueue,bool IsBackup)
		{
			// Empties the queue, so the caller's Queue has no items left afterwards. The target
			// list is reloaded after each folder instead of once at the end.
			while(dataQueue.Count > 0 )
			{
				CSavedGameData sgd = (CSavedGameData)dataQueue.Dequeue();

				if(IsBackup)
				{
					// For example, with the PSP root "E:\PSP\SAVEDATA\" and the source
					// "E:\PSP\SAVEDATA\GAME01", the destination is "<Documents>\PSP Saved Game
					// Data\GAME01".
					string destination = this._computerSaveGameDataPath + "\\" + sgd.GameSavePath.Replace(this._pspGameSaveRoot,"");
					if(Directory.Exists(destination))
					{
						Console.WriteLine("confirm");
					}

					Directory.CreateDirectory(destination);
					copyFiles(sgd.GameSavePath,destination);
					this.loadSavedGames(_computerSaveGameDataPath,this.panelSavedDataComputer);
				}
				else
				{
					string destination = this._pspGameSaveRoot + "\\" + sgd.GameSavePath.Replace(this._computerSaveGameDataPath,"");
					if(Directory.Exists(destination))
					{
						// Overwriting existing PSP data needs a Yes; No is the default button, and
						// answering No skips only this folder and moves on to the next.
						if(MessageBox.Show(this,"Are you sure you want to copy save game data for\r\n" 
							+ sgd.GameName + " to your PSP?\r\n\r\n" +
							"This will overwrite existing data for this game.","Confirm overwrite",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == DialogResult.No)
							continue;
					}
					// Repaints before the wait cursor is shown, so the closed dialog does not stay
					// on screen during the copy.
					this.Refresh();
					this.Cursor = Cursors.WaitCursor;
					Directory.CreateDirectory(destination);
					copyFiles(sgd.GameSavePath,destination);
					this.loadSavedGames(_pspGameSaveRoot,this.panelSavedDataPSP);
					this.Cursor = Cursors.Default;
				}
			}
		}
		#endregion

		private void copyFiles(string src, string destination)
		{
			// Only files directly inside the folder are copied, not subfolders. Existing files are
			// overwritten, and a file that fails to copy is reported and skipped.
			string[] files = Directory.GetFiles(src);
			foreach(string file in files)
			{
				// The file's own name, so "C:\x\DATA.BIN" gives "DATA.BIN".
				string fileName = Path.GetFileName(file);
				try
				{
				File.Copy(file,destination + "\\" + fileName,true);
				}
				catch(System.Exception ex)
				{
					MessageBox.Show(this,"Could not copy " + fileName + ":\r\n" + ex.Message,"Copy failed",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Queues every PSP panel, selected or not, and backs all of them up to the computer
		/// without asking.
		/// </summary>
		private void buttonBackUpAll_Click(object sender, System.EventArgs e)
		{
			Queue selected = new Queue();
			foreach(PSPFGamesSaveGamePanel gsp in this.panelSavedDataPSP.Controls)
			{
				CSavedGameData sgd = new CSavedGameData();
				sgd.GameSavePath = gsp.GameSavePath;
				sgd.GameName	 = gsp.GameName;
				selected.Enqueue(sgd);
			}
			this.copySaveDataDirectories(ref selected,true);
		}

		/// <summary>
		/// Stops early when nothing is selected, when no PSP save root is known, or when the user
		/// answers No; No is the default button.
		/// </summary>
		private void buttonDeleteOnPSP_Click(object sender, System.EventArgs e)
		{
			Queue deleteContent = new Queue();
			this.fetchSelection(panelSavedDataPSP,ref deleteContent);
			if(deleteContent.Count == 0)
				return;
			if(this._pspGameSaveRoot == null || !Directory.Exists(_pspGameSaveRoot))
				return;
			if(MessageBox.Show("Are you sure you want to delete the selected games data from your PSP?","Confirm Delete",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;
			this.deletePanels(this.panelSavedDataPSP,ref deleteContent,this._pspGameSaveRoot);
			this.setGUIPSPSideNoSelection();
		}

		/// <summary>
		/// Unlike the PSP side, this deletes the selected computer folders without asking first.
		/// </summary>
		private void buttonDeleteOnComputer_Click(object sender, System.EventArgs e)
		{
			Queue selection = new Queue();
			this.fetchSelection(this.panelSavedDataComputer,ref selection);
			this.deletePanels(this.panelSavedDataComputer,ref selection,this._computerSaveGameDataPath);
			this.setGUIPCSideNoSelection();
		}

		/// <summary>
		/// Deletes each queued folder with all its contents, then rebuilds panelList from root so
		/// removed entries disappear. The queue is only read here, not emptied.
		/// </summary>
		private void deletePanels(Panel panelList,ref Queue panelSelection,string root)
		{
			this.Refresh();
			this.Cursor = Cursors.WaitCursor;
			foreach(CSavedGameData sgd in panelSelection)
			{
				Directory.Delete(sgd.GameSavePath,true);
			}
			this.loadSavedGames(root,panelList);
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// A click on the empty list area clears every selection on the computer side and disables
		/// its actions.
		/// </summary>
		private void panelSavedDataComputer_Click(object sender, System.EventArgs e)
		{
			foreach(PSPFGamesSaveGamePanel gsp in this.panelSavedDataComputer.Controls)
			{
				gsp.IsSelected = false;
			}
			this.menuItemDeleteFromPC.Enabled = false;
			this.menuItemRestoreFromPC.Enabled = false;
			this.buttonDeleteOnComputer.Enabled = false;
			this.labelrestore.Enabled = false;
		}

		/// <summary>
		/// Same as the computer-side handler, for the PSP list.
		/// </summary>
		private void panelSavedDataPSP_Click(object sender, System.EventArgs e)
		{
			foreach(PSPFGamesSaveGamePanel gsp in this.panelSavedDataPSP.Controls)
			{
				gsp.IsSelected = false;
			}
			this.menuItem1.Enabled				= false;
			this.menuItem3.Enabled				= false;
			this.buttonDeleteOnPSP.Enabled		= false;
			this.labelbackup.Enabled			= false;
		}

		private void setGUIPCSideNoSelection()
		{
			this.menuItemDeleteFromPC.Enabled		= false;
			this.menuItemRestoreFromPC.Enabled		= false;
			this.buttonDeleteOnComputer.Enabled		= false;
			this.labelrestore.Enabled				= false;
		}
		private void setGUIPSPSideNoSelection()
		{
			this.menuItem1.Enabled				= false;
			this.menuItem3.Enabled				= false;
			this.buttonDeleteOnPSP.Enabled		= false;
			this.labelbackup.Enabled			= false;
		}
		#region Installed Games
		/// <summary>
		/// Lists each subfolder of PSP\GAME that holds an EBOOT.PBP, with name and image read by
		/// CPBPFileReader and the file size formatted by Utilities. Folders without EBOOT.PBP are
		/// skipped. Unlike the save lists, panels are stacked with no gap between them.
		/// </summary>
		private void loadInstalledGames()
		{
			this.panelInstalledGames.Controls.Clear();
			if(!Directory.Exists(_pspPath + @"\PSP\GAME"))
				return;
			// The add and remove buttons are enabled only when the PSP has a GAME folder.
			this.panelControls.Enabled = true;
			
			string[] installedGames		= Directory.GetDirectories(_pspPath + @"\PSP\GAME");
				
			int padding					= 5;
			foreach(string game in installedGames)
			{
				
				if(System.IO.File.Exists(game + @"\EBOOT.PBP"))
				{
					
					CPBPFileReader reader = new CPBPFileReader(game + @"\EBOOT.PBP");
					reader.importPBPFile();
					PSPFGamesSaveGamePanel panel = new PSPFGamesSaveGamePanel();
					panel.GameName = reader.importedGameData.GameName;
					panel.GameImage = reader.importedGameData.GameImage;
					// For installed games GameSavePath holds the game folder, which is what
					// buttonDeleteGame_Click deletes.
					panel.GameSavePath = game;
					System.IO.FileInfo fi = new FileInfo(game + @"\EBOOT.PBP");
					panel.GameFileSize = Utilities.formatFileSize(Convert.ToUInt64(fi.Length));
					panel.GameSaveTime = "";
					panel.Top		= padding;
					panel.Parent	= this.panelInstalledGames;
					panel.OnPanelSelectEvent += new PSPFGamesSaveGamePanel.PanelSelectedEventHandler(sgp_OnPanelSelectEvent);
					this.panelInstalledGames.Controls.Add(panel);
					padding += panel.Height;
				}
			}
			return;
		}
		/// <summary>
		/// Uses the same Control/Shift selection rule as the save lists, but enables the remove
		/// button after any click, even if the click leaves nothing selected.
		/// </summary>
		private void sgp_OnPanelSelectEvent(object sender, string gamename)
		{
			foreach(PSPFGamesSaveGamePanel gsp in ((PSPFGamesSaveGamePanel)sender).Parent.Controls)
			{
				// If the Control keky is being pressed, just add to the selection.
				if((Control.ModifierKeys & Keys.Control) == Keys.Control 
					|| (Control.ModifierKeys & Keys.Shift) == Keys.Shift)
				{
					if(gsp.GameName == gamename)
						gsp.IsSelected = true;
				}
				else
				{
					gsp.IsSelected = gsp.GameName == gamename;
				}
			}
			this.buttonDeleteGame.Enabled = true;
		}

		private void panelInstalledGames_Click(object sender, System.EventArgs e)
		{
			this.buttonDeleteGame.Enabled = false;
			foreach(PSPFGamesSaveGamePanel gsp in this.panelInstalledGames.Controls)
			{
				gsp.IsSelected = false;
			}
			return;	
		}

		private void buttonDeleteGame_Click(object sender, System.EventArgs e)
		{
			// A single confirmation covers all selected games. Each selected folder is then
			// deleted recursively if it still exists, and the list is rebuilt from disk.
			if(MessageBox.Show("Are you sure you want to remove this game from your PSP?","Confirm Delete",MessageBoxButtons.YesNo,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2) == DialogResult.No)
				return;
			
			foreach(PSPFGamesSaveGamePanel gsp in this.panelInstalledGames.Controls)
			{
				if(gsp.IsSelected)
				{
					string gameroot = gsp.GameSavePath;
					if(System.IO.Directory.Exists(gameroot))
					{
						System.IO.Directory.Delete(gameroot,true);
					}							
				}
			}
			this.loadInstalledGames();
			return;	
		}

		/// <summary>
		/// Copies a chosen .pbp file to PSP\GAME\&lt;folder&gt;\EBOOT.PBP after the confirmation
		/// form returns Yes. The list is reloaded whenever the file dialog was not cancelled, even
		/// if installation was declined.
		/// </summary>
		private void buttonAdd_Click(object sender, System.EventArgs e)
		{
			if(this._pspPath == null || !Directory.Exists(this._pspPath))
			{
				return;
			}
			if(this.openFileDialog1.ShowDialog() != DialogResult.Cancel)
			{
				CGamePreInstallConfirm cgpic = new CGamePreInstallConfirm();
				cgpic.pbpPath = this.openFileDialog1.FileName;
				cgpic.StartPosition = FormStartPosition.CenterParent;
				if(cgpic.ShowDialog() == DialogResult.Yes)
				{
					this.Refresh();
					this.Cursor = Cursors.WaitCursor;
					
					// With no folder given, a name is built as "UCES" plus one more than the
					// largest number after the first four letters of the existing folder names.
					// Folders UCES00042 and UCES00007 give 42, so the new folder is UCES43.
					if(cgpic.installDirectory == "")
					{
						cgpic.installDirectory = "UCES";
						string[] installedgames = System.IO.Directory.GetDirectories(this._pspPath + @"\PSP\GAME\");
						int greatest = 0;
						foreach(string game in installedgames)
						{
							try
							{
								// The number after the four letters of a folder name such as UCES00042.
								string number = Path.GetFileName(game).Substring(4);
								int folderNumber = System.Convert.ToInt32(number);
								if(greatest < folderNumber)
									greatest		= folderNumber;
							}
							catch(System.Exception)
							{
								greatest = greatest + 50;
							}
						}
						greatest++;
						cgpic.installDirectory = cgpic.installDirectory + greatest.ToString();
					}
					// The folder is named only now, so a generated name is part of it.
					string gameroot = _pspPath + @"\PSP\GAME\" + cgpic.installDirectory;
					System.IO.Directory.CreateDirectory(gameroot);
					// The new folder is created before this check, so if it already holds an
					// EBOOT.PBP the folder stays in place and nothing is copied. The cursor is
					// reset here because this return skips the reset at the end.
					if(System.IO.File.Exists(gameroot + @"\EBOOT.PBP" ))
					{
						this.Cursor = Cursors.Default;
						MessageBox.Show("This game is already installed in your PSP memory Card.","Game Allready Installed",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						return;
					}
					// Copies without overwrite, since the check above has ruled out an existing
					// EBOOT.PBP.
					System.IO.File.Copy(this.openFileDialog1.FileName,gameroot + @"\EBOOT.PBP");
				}
				
				this.loadInstalledGames();
				this.Cursor = Cursors.Default;
			}
		}
		#endregion
		#region ContextMenuHandlers
		/// <summary>
		/// Each context-menu item forwards to the matching button or label handler, so the menu and
		/// the buttons act the same way.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.labelbackup_Click(this,new EventArgs());
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.buttonDeleteOnPSP_Click(this,new EventArgs());	
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.buttonBackUpAll_Click(this,new EventArgs());	
		}

		private void contextMenuComputerSide_Popup(object sender, System.EventArgs e)
		{
		}

		private void menuItemRestoreFromPC_Click(object sender, System.EventArgs e)
		{
			this.labelrestore_Click(this,new EventArgs());
		}

		private void menuItemRestoreAllFromPC_Click(object sender, System.EventArgs e)
		{
			this.buttonRestoreAll_Click(this,new EventArgs());
		}

		private void menuItemDeleteFromPC_Click(object sender, System.EventArgs e)
		{
			this.buttonDeleteOnComputer_Click(this,new EventArgs());	
		}
		#endregion
	}
}
