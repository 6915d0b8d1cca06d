/*
 * Panel that reads .url shortcuts from the favorites folder into a list and, once a PSP folder is
 * known, appends each listed favorite to the browser's bookmarks file on the card. The list is
 * built at start-up and rebuilt before each copy, so favorites added in between are copied too.
 * Copying runs on the UI thread, one AddBookmark call per row.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using was.pspf.htmlgen;

namespace was.pspf.internet
{
	/// <summary>
	/// Lists the Internet Explorer favorites and adds them to the PSP Internet Browser's bookmarks.
	/// </summary>
	public class PSPFInternetControl : System.Windows.Forms.UserControl
	{
		private string _pspPath;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.ListView listViewFavorites;
		private System.Windows.Forms.ColumnHeader columnHeaderTitle;
		private System.Windows.Forms.ColumnHeader columnHeaderAddress;
		private System.Windows.Forms.Button buttonCopy;
		private System.Windows.Forms.Label labelStatus;

		public PSPFInternetControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Lists the favorites; copying favorites has no demo limit.
		/// </summary>
		public void initiateinternetControl(bool demo)
		{
			listFavorites();
		}

		public string pspPath
		{
			set
			{
				// A path that does not exist is ignored, leaving the earlier path and button state
				// as they were.
				if(Directory.Exists(value))
				{
					_pspPath = value;
					buttonCopy.Enabled = true;
				}
			}
		}

		public void pspDisconnect()
		{
			_pspPath = null;
			buttonCopy.Enabled = false;
		}

		/// <summary>
		/// The favorites folder; Mono gives none, so the Favorites folder of the user's profile.
		/// </summary>
		private static string favoritesFolder()
		{
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
			// GetFolderPath returns an empty string when the platform does not define the folder,
			// which triggers the profile fallback.
			if(folder == null || folder == "")
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Favorites");
			return folder;
		}

		/// <summary>
		/// One row per .url shortcut in the favorites folder and its subfolders: the file name as
		/// title, the URL= line of its [InternetShortcut] section as address.
		/// </summary>
		private void listFavorites()
		{
			listViewFavorites.Items.Clear();
			string folder = favoritesFolder();
			if(!Directory.Exists(folder))
				return;
			// Subfolders are searched too; a shortcut without a URL= line adds no row.
			foreach(string file in Directory.GetFiles(folder, "*.url", SearchOption.AllDirectories))
			{
				foreach(string line in File.ReadAllLines(file))
				{
					if(line.StartsWith("URL=", StringComparison.OrdinalIgnoreCase))
					{
						ListViewItem item = new ListViewItem(new string[] {Path.GetFileNameWithoutExtension(file), line.Substring(4).Trim()});
						listViewFavorites.Items.Add(item);
						// Only the first URL= line of a file is used.
						break;
					}
				}
			}
		}

		private void buttonCopy_Click(object sender, System.EventArgs e)
		{
			if(_pspPath == null)
				return;
			listFavorites();
			foreach(ListViewItem item in listViewFavorites.Items)
			{
				// Pressing Copy again calls AddBookmark again for every favorite in the list.
				CPSPBookmarks.AddBookmark(item.SubItems[0].Text, item.SubItems[1].Text, _pspPath + @"\PSP\SYSTEM\BROWSER\bookmarks.html");
			}
			labelStatus.Text = listViewFavorites.Items.Count + " favorites are in your PSP Internet Browser's bookmarks.";
		}

		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.listViewFavorites = new System.Windows.Forms.ListView();
			this.columnHeaderTitle = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderAddress = new System.Windows.Forms.ColumnHeader();
			this.buttonCopy = new System.Windows.Forms.Button();
			this.labelStatus = new System.Windows.Forms.Label();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.BackColor = System.Drawing.Color.Gray;
			this.panelTop.Controls.Add(this.labelTitle);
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
			this.labelTitle.Size = new System.Drawing.Size(480, 14);
			this.labelTitle.Text = "Synchronize Internet Explorer favorites with your PSP Internet Browser.";
			// 
			// listViewFavorites
			// 
			this.listViewFavorites.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.listViewFavorites.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {this.columnHeaderTitle, this.columnHeaderAddress});
			this.listViewFavorites.Location = new System.Drawing.Point(8, 32);
			this.listViewFavorites.Name = "listViewFavorites";
			this.listViewFavorites.Size = new System.Drawing.Size(680, 320);
			this.listViewFavorites.View = System.Windows.Forms.View.Details;
			this.columnHeaderTitle.Text = "Favorite";
			this.columnHeaderTitle.Width = 240;
			this.columnHeaderAddress.Text = "Address";
			this.columnHeaderAddress.Width = 420;
			// 
			// buttonCopy
			// 
			this.buttonCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.buttonCopy.Enabled = false;
			this.buttonCopy.Location = new System.Drawing.Point(8, 360);
			this.buttonCopy.Name = "buttonCopy";
			this.buttonCopy.Size = new System.Drawing.Size(120, 24);
			this.buttonCopy.Text = "Copy to PSP";
			this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
			// 
			// labelStatus
			// 
			this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelStatus.Location = new System.Drawing.Point(136, 364);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(552, 16);
			// 
			// PSPFInternetControl
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.listViewFavorites);
			this.Controls.Add(this.buttonCopy);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.panelTop);
			this.Name = "PSPFInternetControl";
			this.Size = new System.Drawing.Size(696, 392);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
