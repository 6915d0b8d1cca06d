using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace was.pspf.games.savegamepanel
{
	/// <summary>
	/// PSPFGamesSaveGamePanel represents a panel item
	/// for the Playstation Portable User Control.
	/// Handles the user interaction for when a user selects a particular panel.
	/// </summary>
	public class PSPFGamesSaveGamePanel : System.Windows.Forms.UserControl
	{
		#region Variables
			
		private PanelSelectedEventHandler pse_handler;
		
		private System.ComponentModel.Container components = null;
		private string _dateSaved = "";
		private string _gameSavePath = "";
		private bool _isSelected = false;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelGameName;

		private System.Windows.Forms.Label labelDateModified;
		private System.Windows.Forms.Label labelFileSize;
		private System.Drawing.Image _gameImage = null;
		#endregion 

		#region Events
        /// <summary>
        /// The PanelSelectEvent is a Delegate that invokes when a 
        /// user selects an item (panel).
        /// </summary>
		public event PanelSelectedEventHandler OnPanelSelectEvent
		{
			add
			{
				this.pse_handler += value;
			}
			
			remove
			{
				this.pse_handler -= value;
			}

		}
		#endregion

		#region Properties

		/// <summary>
		/// IsSelected indicates if this Panel has been previously selected.
		/// When selected, the background is highlighted.
		/// When deselected, the background is white.
		/// </summary>
		public bool IsSelected 
		{
			set 
			{
				if(value == true)
				{
					BackColor = Color.Lime;
				}else{
					BackColor = Color.White;
				}
				
				_isSelected = value;
			}

			get 
			{
				return _isSelected;
			}
		}

		/// <summary>
		/// GameName represents the Game represented by this panel.
		/// </summary>
		public string GameName 
		{
			set 
			{
				labelGameName.Text = value;
			}
			get 
			{
				return labelGameName.Text;
			}
		}
		

		/// <summary>
		/// GameSave represents the Date and Time when the game was saved.
		/// Setting it blanks the displayed date.
		/// </summary>
		public string GameSaveTime 
		{	
			set 
			{
				_dateSaved = value;
				// This clears any date that GameSavePath displayed, so set GameSaveTime before
				// GameSavePath if the file date should stay visible.
				labelDateModified.Text = "";


			}

			get 
			{
				return _dateSaved;
			}

		}
		
		/// <summary>
		/// GameSavePath represents the Savegame Path location.
		/// Sets the current modified date and file save size.
		/// 
		/// </summary>
		public string GameSavePath
		{

			set 
			{
				// A value that is not an existing folder is ignored: the stored path and both
				// labels keep their previous text, which on a new panel is the designer
				// placeholder.
				if(System.IO.Directory.Exists(value) == true)
				{
					_gameSavePath = value;
					// Both labels read DATA.BIN inside the folder; when that file is missing each
					// label becomes empty instead of keeping its old text.
					labelDateModified.Text = determineFileDateLastModified(value);
					labelFileSize.Text = determineFileSize(value);
				}
			}
			
			get 
			{
				return _gameSavePath;
			}
		}
        
		/// <summary>
		/// GameImage represents the thumbnail select of the Game.
		/// Value must be a system.drawing.Image
		/// </summary>
		public System.Drawing.Image GameImage 
		{
			set 
			{
				_gameImage = value;
				pictureBox1.Image = value;
			}
			
		}
		/// <summary>
		/// GameFileSize represents the File Size of the Game.
		/// </summary>
		public string GameFileSize
		{
			set 
			{
				// Overwrites the size computed by GameSavePath; whichever setter runs last decides
				// the text.
				labelFileSize.Text = value;
			}
		}
		#endregion
		#region Constructors
		/// <summary>
		/// Constructor is the default for a PSPFGamesSaveGamePanel.
		/// </summary>
		public PSPFGamesSaveGamePanel()
		{
			InitializeComponent();
		}
        #endregion
		#region Methods
		/// <summary>
		/// determineFileDateLastModified returns the date the DATA.BIN file
		/// was last written. Returns "" when there isn't a file.
		/// </summary>
		private string determineFileDateLastModified(String saveDataPath)
		{
			if(System.IO.File.Exists(saveDataPath+"\\DATA.BIN") == false)
			{
				return "";
			}

			System.IO.FileInfo fi = new System.IO.FileInfo(saveDataPath+"\\DATA.BIN");
			
			string returnString;
			// Output follows the current culture: the long date, a space, then the short time
			// without seconds.
			returnString = fi.LastWriteTime.ToLongDateString() + " " + fi.LastWriteTime.ToShortTimeString();

			return returnString;
		}


		/// <summary>
		/// determineFileSize returns the size of the DATA.BIN file
		/// which is essentially the size of the game save.
		/// Returns "" when there isn't a file.
		/// </summary>
		private string determineFileSize(String saveDataPath)
		{
			if(System.IO.File.Exists(saveDataPath+"\\DATA.BIN") == false)
			{
				return "";
			}

			System.IO.FileInfo fi = new System.IO.FileInfo(saveDataPath + "\\DATA.BIN");
			
			// FileInfo.Length is never negative, so the cast to ulong keeps the value.
			return was.utilities.Utilities.formatFileSize((ulong)fi.Length);
		}

		/// <summary>
		/// The Dispose method called when closed.
		/// </summary>
		/// <param name="disposing">flag indicating if disposing is in effect.</param>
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

		
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
		}
		#endregion
		#region Control events
		/// <summary>
		/// InitializeComponent creates and lays out the child controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelGameName = new System.Windows.Forms.Label();
			this.labelDateModified = new System.Windows.Forms.Label();
			this.labelFileSize = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Location = new System.Drawing.Point(8, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(96, 56);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.Click += new System.EventHandler(this.PSPFGamesSaveGamePanel_Click);
			// 
			// labelGameName
			// 
			this.labelGameName.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.labelGameName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelGameName.Location = new System.Drawing.Point(112, 8);
			this.labelGameName.Name = "labelGameName";
			this.labelGameName.Size = new System.Drawing.Size(384, 16);
			this.labelGameName.TabIndex = 1;
			this.labelGameName.Text = "label1";
			this.labelGameName.Click += new System.EventHandler(this.PSPFGamesSaveGamePanel_Click);
			// 
			// labelDateModified
			// 
			this.labelDateModified.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.labelDateModified.Location = new System.Drawing.Point(112, 32);
			this.labelDateModified.Name = "labelDateModified";
			this.labelDateModified.Size = new System.Drawing.Size(384, 16);
			this.labelDateModified.TabIndex = 2;
			this.labelDateModified.Text = "fileModifiedTime";
			this.labelDateModified.Click += new System.EventHandler(this.PSPFGamesSaveGamePanel_Click);
			// 
			// labelFileSize
			// 
			this.labelFileSize.Location = new System.Drawing.Point(112, 48);
			this.labelFileSize.Name = "labelFileSize";
			this.labelFileSize.Size = new System.Drawing.Size(232, 16);
			this.labelFileSize.TabIndex = 3;
			this.labelFileSize.Text = "fileSize";
			this.labelFileSize.Click += new System.EventHandler(this.PSPFGamesSaveGamePanel_Click);
			// 
			// PSPFGamesSaveGamePanel
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.labelFileSize);
			this.Controls.Add(this.labelDateModified);
			this.Controls.Add(this.labelGameName);
			this.Controls.Add(this.pictureBox1);
			this.Name = "PSPFGamesSaveGamePanel";
			this.Size = new System.Drawing.Size(544, 72);
			this.Click += new System.EventHandler(this.PSPFGamesSaveGamePanel_Click);
			this.ResumeLayout(false);

		}
		#endregion

		
		/// <summary>
		/// The panel and every child control share this handler, so a click anywhere on the item
		/// raises the event. The selection colour is not changed here; listeners must set
		/// IsSelected themselves.
		/// </summary>
		private void PSPFGamesSaveGamePanel_Click(object sender, System.EventArgs e)
		{

			// The delegate is null while nobody is subscribed.
			if(this.pse_handler != null)
			{
                // Sends the displayed name, which is the placeholder "label1" until GameName is
                // set.
                pse_handler(this, labelGameName.Text);
			}
		}


		#region Delegates
		/// <summary>
		/// PanelSelectedEventHandler is the delegate method when a user
		/// selects a panel.
		/// </summary>
        public delegate void PanelSelectedEventHandler(object sender, string gamename);
		#endregion
	}

}
