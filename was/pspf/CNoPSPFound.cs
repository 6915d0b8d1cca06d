/*
 * Drive picker for when no PSP is found. The constructor lists the drives that are ready, and
 * Browse copies a chosen folder into the combo box text. Use accepts the trimmed text only if it
 * names an existing directory, then raises OnManualDriveLetterSpecified with it and closes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace was.pspf
{
	public delegate void ManualDriveLetterSelectionDelegate(object sender, string drive);

	/// <summary>
	/// Shown while no PSP is found: the user names the PSP's drive or folder, from the ready
	/// drives, typed, or browsed for.
	/// </summary>
	public class CNoPSPFound : System.Windows.Forms.Form
	{
		public event ManualDriveLetterSelectionDelegate OnManualDriveLetterSpecified;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.ComboBox comboBoxDrive;
		private System.Windows.Forms.Button buttonBrowse;
		private System.Windows.Forms.Button buttonUse;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

		public CNoPSPFound()
		{
			InitializeComponent();
			// Drives that are not ready, such as an empty card reader, are left out of the list.
			foreach(DriveInfo d in DriveInfo.GetDrives())
			{
				if(d.IsReady)
					comboBoxDrive.Items.Add(d.Name);
			}
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			if(folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
				comboBoxDrive.Text = folderBrowserDialog1.SelectedPath;
		}

		private void buttonUse_Click(object sender, System.EventArgs e)
		{
			string drive = comboBoxDrive.Text.Trim();
			// Any existing folder passes, not only a drive root. Otherwise a message is shown and
			// the window stays open for another try.
			if(!Directory.Exists(drive))
			{
				MessageBox.Show(this, "Cannot find \"" + drive + "\". Please choose your PSP's drive.", "PSP not found", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			// With no subscriber, the window still closes without passing the path on.
			if(OnManualDriveLetterSpecified != null)
				OnManualDriveLetterSpecified(this, drive);
			this.Close();
		}

		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.comboBoxDrive = new System.Windows.Forms.ComboBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.buttonUse = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.SuspendLayout();
			this.labelMessage.Location = new System.Drawing.Point(12, 12);
			this.labelMessage.Size = new System.Drawing.Size(336, 44);
			this.labelMessage.Text = "PSP Feeder cannot find your PSP. Connect it in USB mode, or choose the drive that holds its memory card:";
			this.comboBoxDrive.Location = new System.Drawing.Point(12, 60);
			this.comboBoxDrive.Name = "comboBoxDrive";
			this.comboBoxDrive.Size = new System.Drawing.Size(252, 21);
			this.buttonBrowse.Location = new System.Drawing.Point(272, 59);
			this.buttonBrowse.Size = new System.Drawing.Size(76, 23);
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			this.buttonUse.Location = new System.Drawing.Point(236, 92);
			this.buttonUse.Size = new System.Drawing.Size(112, 23);
			this.buttonUse.Text = "Use this PSP";
			this.buttonUse.Click += new System.EventHandler(this.buttonUse_Click);
			this.folderBrowserDialog1.Description = "Select the drive or folder of your PSP's memory card.";
			this.AcceptButton = this.buttonUse;
			this.ClientSize = new System.Drawing.Size(360, 124);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.comboBoxDrive);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.buttonUse);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CNoPSPFound";
			this.ShowInTaskbar = false;
			this.Text = "PSP not found";
			this.ResumeLayout(false);
		}
	}
}
