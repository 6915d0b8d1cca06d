/*
 * Shows a borderless, topmost startup screen for a time-limited demo and reports the user's choice
 * through DialogResult. The constructor uses the days remaining to show either the countdown panel
 * or the expired panel beneath it. Registration runs a modal RegistrationForm and closes with OK
 * only when that form reports success.
 */
namespace was.pspf
{
	public class CIntro : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonQuit;
		private System.Windows.Forms.Button buttonEnterReistration;
		private System.Windows.Forms.Button buttonPurchase;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Panel panelDemoRunning;
		private System.Windows.Forms.Label labelDemoDays;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelDemoExpired;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button buttonPurchaseExpired;
		private System.Windows.Forms.Label labelVersion;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CIntro(int remain)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			labelDemoDays.Text = remain + " Days";
			// With remain 0 the countdown panel hides, revealing panelDemoExpired behind it, and
			// Quit appears; remain 5 shows "5 Days" with Quit hidden.
			panelDemoRunning.Visible = (remain == 0 ? false : true);
			buttonQuit.Visible = (remain == 0 ? true : false);

			// Minor is padded to two digits, so version 1.5 reads "Version 1.05".
			this.labelVersion.Text += System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major.ToString() +
				"." + 
				string.Format("{0:00}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Minor);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CIntro));
			this.buttonQuit = new System.Windows.Forms.Button();
			this.buttonEnterReistration = new System.Windows.Forms.Button();
			this.buttonPurchase = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.panelDemoRunning = new System.Windows.Forms.Panel();
			this.labelDemoDays = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.panelDemoExpired = new System.Windows.Forms.Panel();
			this.buttonPurchaseExpired = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.panelDemoRunning.SuspendLayout();
			this.panelDemoExpired.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonQuit
			// 
			this.buttonQuit.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonQuit.Location = new System.Drawing.Point(264, 256);
			this.buttonQuit.Name = "buttonQuit";
			this.buttonQuit.Size = new System.Drawing.Size(200, 23);
			this.buttonQuit.TabIndex = 0;
			this.buttonQuit.Text = "Quit";
			this.buttonQuit.Visible = false;
			this.buttonQuit.Click += new System.EventHandler(this.buttonQuit_Click);
			// 
			// buttonEnterReistration
			// 
			this.buttonEnterReistration.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonEnterReistration.Location = new System.Drawing.Point(264, 224);
			this.buttonEnterReistration.Name = "buttonEnterReistration";
			this.buttonEnterReistration.Size = new System.Drawing.Size(200, 23);
			this.buttonEnterReistration.TabIndex = 1;
			this.buttonEnterReistration.Text = "Enter Registration Details";
			this.buttonEnterReistration.Click += new System.EventHandler(this.buttonEnterReistration_Click);
			// 
			// buttonPurchase
			// 
			this.buttonPurchase.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonPurchase.Location = new System.Drawing.Point(264, 192);
			this.buttonPurchase.Name = "buttonPurchase";
			this.buttonPurchase.Size = new System.Drawing.Size(200, 23);
			this.buttonPurchase.TabIndex = 2;
			this.buttonPurchase.Text = "Purchase PSP Feeder";
			this.buttonPurchase.Click += new System.EventHandler(this.buttonPurchase_Click);
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Location = new System.Drawing.Point(8, 96);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(200, 23);
			this.button1.TabIndex = 3;
			this.button1.Text = "Continue PSP Feeder Demo";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// panelDemoRunning
			// 
			this.panelDemoRunning.BackColor = System.Drawing.Color.Black;
			this.panelDemoRunning.Controls.Add(this.labelDemoDays);
			this.panelDemoRunning.Controls.Add(this.label1);
			this.panelDemoRunning.Controls.Add(this.button1);
			this.panelDemoRunning.Location = new System.Drawing.Point(256, 8);
			this.panelDemoRunning.Name = "panelDemoRunning";
			this.panelDemoRunning.Size = new System.Drawing.Size(216, 144);
			this.panelDemoRunning.TabIndex = 4;
			// 
			// labelDemoDays
			// 
			this.labelDemoDays.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelDemoDays.ForeColor = System.Drawing.Color.White;
			this.labelDemoDays.Location = new System.Drawing.Point(16, 56);
			this.labelDemoDays.Name = "labelDemoDays";
			this.labelDemoDays.Size = new System.Drawing.Size(192, 16);
			this.labelDemoDays.TabIndex = 5;
			this.labelDemoDays.Text = "DAYS";
			this.labelDemoDays.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(192, 32);
			this.label1.TabIndex = 4;
			this.label1.Text = "This demonstration version will expire in...";
			// 
			// panelDemoExpired
			// 
			this.panelDemoExpired.BackColor = System.Drawing.Color.Black;
			this.panelDemoExpired.Controls.Add(this.buttonPurchaseExpired);
			this.panelDemoExpired.Controls.Add(this.label3);
			this.panelDemoExpired.Controls.Add(this.label2);
			this.panelDemoExpired.Location = new System.Drawing.Point(256, 16);
			this.panelDemoExpired.Name = "panelDemoExpired";
			this.panelDemoExpired.Size = new System.Drawing.Size(208, 136);
			this.panelDemoExpired.TabIndex = 5;
			// 
			// buttonPurchaseExpired
			// 
			this.buttonPurchaseExpired.BackColor = System.Drawing.SystemColors.Control;
			this.buttonPurchaseExpired.Cursor = System.Windows.Forms.Cursors.Hand;
			this.buttonPurchaseExpired.Location = new System.Drawing.Point(4, 96);
			this.buttonPurchaseExpired.Name = "buttonPurchaseExpired";
			this.buttonPurchaseExpired.Size = new System.Drawing.Size(200, 23);
			this.buttonPurchaseExpired.TabIndex = 7;
			this.buttonPurchaseExpired.Text = "Purchase PSP Feeder";
			this.buttonPurchaseExpired.Click += new System.EventHandler(this.buttonPurchase_Click);
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.White;
			this.label3.Location = new System.Drawing.Point(8, 32);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(200, 40);
			this.label3.TabIndex = 6;
			this.label3.Text = "Please purchase PSP Feeder to continue using it. Thank you.";
			// 
			// label2
			// 
			this.label2.ForeColor = System.Drawing.Color.White;
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(192, 20);
			this.label2.TabIndex = 5;
			this.label2.Text = "This demonstration has expired.";
			// 
			// labelVersion
			// 
			this.labelVersion.BackColor = System.Drawing.Color.Transparent;
			this.labelVersion.Location = new System.Drawing.Point(19, 137);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(195, 15);
			this.labelVersion.TabIndex = 6;
			this.labelVersion.Text = "Version ";
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// CIntro
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(501, 301);
			this.ControlBox = false;
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.panelDemoRunning);
			this.Controls.Add(this.buttonPurchase);
			this.Controls.Add(this.buttonEnterReistration);
			this.Controls.Add(this.buttonQuit);
			this.Controls.Add(this.panelDemoExpired);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CIntro";
			this.ShowInTaskbar = false;
			this.Text = "CIntro";
			this.TopMost = true;
			this.panelDemoRunning.ResumeLayout(false);
			this.panelDemoExpired.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The button's DialogResult is Cancel, so the caller sees Cancel.
		/// </summary>
		private void buttonQuit_Click(object sender, System.EventArgs e)
		{
			// Quit application
			this.Close();
		}

		/// <summary>
		/// This button's DialogResult is also Cancel, so continuing the demo and quitting look
		/// alike to the caller.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			// Continue Demo
			this.Close();
		}

		/// <summary>
		/// Shared by both purchase buttons.
		/// </summary>
		private void buttonPurchase_Click(object sender, System.EventArgs e)
		{
			// Purchase

			// Open up a web browser
			string URL = "http://www.shareedge.com/modules/shareware/view_shareware.php?lid=20060925-018";
			was.utilities.Utilities.OpenWithShell(URL);

			// Bring up the form
			this.Show();
		}

		private void buttonEnterReistration_Click(object sender, System.EventArgs e)
		{
			RegistrationForm form = new RegistrationForm();
			form.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			// Hide this dialog
			this.Hide();
			form.ShowDialog();
			// OK is the only result that signals a successful registration.
			if (form.IsRegistered)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Close();
			}
			// Then bring it back
			this.Show();
		}
	}
}
