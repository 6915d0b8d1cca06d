/*
 * Fixed message dialog whose only button, also pressed by Enter, closes it with DialogResult.OK;
 * it holds no state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace was.pspf
{
	/// <summary>
	/// Tells a demo user that the copy asked for is larger than the demo quota left.
	/// </summary>
	public class CDemoForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonOK;

		public CDemoForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(12, 12);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(296, 56);
			this.labelMessage.Text = "The demo version cannot copy this many files: the selection is larger than the demo copies remaining.\r\n\r\nPlease register PSP Feeder to copy without limits.";
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(233, 76);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			// 
			// CDemoForm
			// 
			this.AcceptButton = this.buttonOK;
			this.ClientSize = new System.Drawing.Size(320, 108);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CDemoForm";
			this.ShowInTaskbar = false;
			this.Text = "PSP Feeder Demo";
			this.ResumeLayout(false);
		}
	}
}
