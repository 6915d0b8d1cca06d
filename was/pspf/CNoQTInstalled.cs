/*
 * Dialog whose OK handler writes show_qt as the opposite of the check box, so ticking "Don't show
 * this again" stores False and leaving it clear stores True.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using was.pspf.registry;

namespace was.pspf
{
	/// <summary>
	/// Tells the user that playing needs QuickTime. "Don't show this again" is kept in the registry
	/// value show_qt.
	/// </summary>
	public class CNoQTInstalled : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.CheckBox checkBoxDontShow;
		private System.Windows.Forms.Button buttonOK;

		public CNoQTInstalled()
		{
			InitializeComponent();
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			CRegEntry.setKeyValue("show_qt", (!checkBoxDontShow.Checked).ToString());
		}

		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.checkBoxDontShow = new System.Windows.Forms.CheckBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(12, 12);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(296, 44);
			this.labelMessage.Text = "QuickTime is not installed, so music and video cannot be played from PSP Feeder. Install QuickTime to play them.";
			// 
			// checkBoxDontShow
			// 
			this.checkBoxDontShow.Location = new System.Drawing.Point(12, 60);
			this.checkBoxDontShow.Name = "checkBoxDontShow";
			this.checkBoxDontShow.Size = new System.Drawing.Size(200, 20);
			this.checkBoxDontShow.Text = "Don't show this again";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(233, 84);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// CNoQTInstalled
			// 
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(320, 116);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.checkBoxDontShow);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CNoQTInstalled";
			this.ShowInTaskbar = false;
			this.Text = "QuickTime not found";
			this.ResumeLayout(false);
		}
	}
}
