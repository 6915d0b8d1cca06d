/*
 * About box. The constructor appends the assembly's major version and its minor version padded to
 * two digits, so version 1.5 reads "PSP Feeder Version 1.05". Setting IsDemo chooses the licence
 * line.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace was.pspf
{
	/// <summary>
	/// Shows the version, as the intro shows it, and whether this copy is a demo or registered.
	/// </summary>
	public class CAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Label labelLicence;
		private System.Windows.Forms.Button buttonOK;

		public CAbout()
		{
			InitializeComponent();
			this.labelVersion.Text += Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() +
				"." + string.Format("{0:00}", Assembly.GetExecutingAssembly().GetName().Version.Minor);
		}

		/// <summary>
		/// Write-only; the licence label stays blank until this is set.
		/// </summary>
		public bool IsDemo
		{
			set { labelLicence.Text = value ? "Demo version" : "Registered version"; }
		}

		private void InitializeComponent()
		{
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelLicence = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.labelVersion.Location = new System.Drawing.Point(12, 12);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(256, 20);
			this.labelVersion.Text = "PSP Feeder Version ";
			this.labelLicence.Location = new System.Drawing.Point(12, 36);
			this.labelLicence.Name = "labelLicence";
			this.labelLicence.Size = new System.Drawing.Size(256, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(193, 64);
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(280, 96);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelLicence);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CAbout";
			this.ShowInTaskbar = false;
			this.Text = "About PSP Feeder";
			this.ResumeLayout(false);
		}
	}
}
