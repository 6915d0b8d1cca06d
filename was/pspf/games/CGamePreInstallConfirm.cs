/*
 * Dialog filled through pbpPath, which parses the PBP file, shows the game's name and icon and
 * puts its install path in an editable box; the caller reads installDirectory after the dialog
 * closes with DialogResult.Yes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace was.pspf.games
{
	/// <summary>
	/// Shows the game read from a PBP file and the folder it will be installed in under PSP\GAME.
	/// Install closes with DialogResult.Yes.
	/// </summary>
	public class CGamePreInstallConfirm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxIcon;
		private System.Windows.Forms.Label labelGameName;
		private System.Windows.Forms.Label labelFolder;
		private System.Windows.Forms.TextBox textBoxInstallDirectory;
		private System.Windows.Forms.Button buttonInstall;
		private System.Windows.Forms.Button buttonCancel;

		public CGamePreInstallConfirm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Reads the game's name, icon and disc id; the disc id prefills the install folder.
		/// </summary>
		public string pbpPath
		{
			set
			{
				CPBPFileReader reader = new CPBPFileReader(value);
				reader.importPBPFile();
				// When the file yields no game data only the name label changes, so the icon stays
				// empty and the folder box keeps whatever it held before.
				if(reader.importedGameData == null)
				{
					labelGameName.Text = "Unknown game";
					return;
				}
				labelGameName.Text = reader.importedGameData.GameName;
				pictureBoxIcon.Image = reader.importedGameData.GameImage;
				installDirectory = reader.importedGameData.InstalledPath;
			}
		}

		/// <summary>
		/// The folder under PSP\GAME; never null.
		/// </summary>
		public string installDirectory
		{
			get { return textBoxInstallDirectory.Text; }
			set { textBoxInstallDirectory.Text = value == null ? "" : value; }
		}

		private void InitializeComponent()
		{
			this.pictureBoxIcon = new System.Windows.Forms.PictureBox();
			this.labelGameName = new System.Windows.Forms.Label();
			this.labelFolder = new System.Windows.Forms.Label();
			this.textBoxInstallDirectory = new System.Windows.Forms.TextBox();
			this.buttonInstall = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// pictureBoxIcon
			// 
			this.pictureBoxIcon.Location = new System.Drawing.Point(8, 8);
			this.pictureBoxIcon.Name = "pictureBoxIcon";
			this.pictureBoxIcon.Size = new System.Drawing.Size(144, 80);
			this.pictureBoxIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			// 
			// labelGameName
			// 
			this.labelGameName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelGameName.Location = new System.Drawing.Point(160, 8);
			this.labelGameName.Name = "labelGameName";
			this.labelGameName.Size = new System.Drawing.Size(224, 40);
			// 
			// labelFolder
			// 
			this.labelFolder.Location = new System.Drawing.Point(160, 48);
			this.labelFolder.Name = "labelFolder";
			this.labelFolder.Size = new System.Drawing.Size(224, 16);
			this.labelFolder.Text = "Install in PSP\\GAME\\";
			// 
			// textBoxInstallDirectory
			// 
			this.textBoxInstallDirectory.Location = new System.Drawing.Point(160, 66);
			this.textBoxInstallDirectory.Name = "textBoxInstallDirectory";
			this.textBoxInstallDirectory.Size = new System.Drawing.Size(224, 20);
			// 
			// buttonInstall
			// 
			this.buttonInstall.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonInstall.Location = new System.Drawing.Point(228, 100);
			this.buttonInstall.Name = "buttonInstall";
			this.buttonInstall.Size = new System.Drawing.Size(75, 23);
			this.buttonInstall.Text = "Install";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(309, 100);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			// 
			// CGamePreInstallConfirm
			// 
			this.AcceptButton = this.buttonInstall;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(392, 132);
			this.Controls.Add(this.pictureBoxIcon);
			this.Controls.Add(this.labelGameName);
			this.Controls.Add(this.labelFolder);
			this.Controls.Add(this.textBoxInstallDirectory);
			this.Controls.Add(this.buttonInstall);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CGamePreInstallConfirm";
			this.ShowInTaskbar = false;
			this.Text = "Install Game";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
