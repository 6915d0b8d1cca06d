/*
 * Dialog that asks CLicenceService whether the typed name and key match; IsRegistered reports the
 * last answer and stays false after Cancel unless a key was accepted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using was.pspf.cps;

namespace was.pspf
{
	/// <summary>
	/// Takes the user's name and registration key and has the licence service check them.
	/// </summary>
	public class RegistrationForm : System.Windows.Forms.Form
	{
		private bool _isRegistered;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.Label labelKey;
		private System.Windows.Forms.TextBox textBoxKey;
		private System.Windows.Forms.Button buttonRegister;
		private System.Windows.Forms.Button buttonCancel;

		public RegistrationForm()
		{
			InitializeComponent();
		}

		public bool IsRegistered
		{
			get { return _isRegistered; }
		}

		private void buttonRegister_Click(object sender, System.EventArgs e)
		{
			_isRegistered = CLicenceService.IsValidKey(textBoxName.Text, textBoxKey.Text);
			if(!_isRegistered)
			{
				MessageBox.Show(this, "The registration key was not accepted.", "Registration", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// Close on a modal form leaves DialogResult as Cancel, so callers learn about success
			// from IsRegistered, not from the dialog result.
			this.Close();
		}

		private void InitializeComponent()
		{
			this.labelName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.labelKey = new System.Windows.Forms.Label();
			this.textBoxKey = new System.Windows.Forms.TextBox();
			this.buttonRegister = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.labelName.Location = new System.Drawing.Point(12, 12);
			this.labelName.Size = new System.Drawing.Size(80, 20);
			this.labelName.Text = "Name:";
			this.textBoxName.Location = new System.Drawing.Point(96, 12);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(212, 20);
			this.labelKey.Location = new System.Drawing.Point(12, 40);
			this.labelKey.Size = new System.Drawing.Size(80, 20);
			this.labelKey.Text = "Key:";
			this.textBoxKey.Location = new System.Drawing.Point(96, 40);
			this.textBoxKey.Name = "textBoxKey";
			this.textBoxKey.Size = new System.Drawing.Size(212, 20);
			this.buttonRegister.Location = new System.Drawing.Point(152, 72);
			this.buttonRegister.Size = new System.Drawing.Size(75, 23);
			this.buttonRegister.Text = "Register";
			this.buttonRegister.Click += new System.EventHandler(this.buttonRegister_Click);
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(233, 72);
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonRegister;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(320, 104);
			this.Controls.Add(this.labelName);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelKey);
			this.Controls.Add(this.textBoxKey);
			this.Controls.Add(this.buttonRegister);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrationForm";
			this.ShowInTaskbar = false;
			this.Text = "Enter Registration Details";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
