/*
 * Panel that enables its copy button only while a PSP folder is known, then runs PSPFContactCopy
 * on a background thread with the two check boxes choosing the sources. Progress and completion
 * are raised on that thread and re-posted with BeginInvoke to the panel's thread before any
 * control is touched. The button stays disabled while a copy runs and is enabled again at the end
 * only if the PSP is still connected.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace was.pspf.addressbook
{
	/// <summary>
	/// Copies the Outlook and address book contacts to the PSP's browser as pages, through
	/// PSPFContactCopy on a worker thread.
	/// </summary>
	public class PSPFAddressBook : System.Windows.Forms.UserControl
	{
		private string _pspPath;
		private bool _isDemo;
		private System.Windows.Forms.Panel panelTop;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.CheckBox checkBoxOutlook;
		private System.Windows.Forms.CheckBox checkBoxWAB;
		private System.Windows.Forms.Button buttonCopy;
		private System.Windows.Forms.ProgressBar progressBarCopy;
		private System.Windows.Forms.Label labelStatus;

		public PSPFAddressBook()
		{
			InitializeComponent();
		}

		public void initiateAddressBookControl(bool demo)
		{
			_isDemo = demo;
		}

		public string pspPath
		{
			set
			{
				// A path that does not exist is ignored, leaving any earlier path and the button
				// state as they were.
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

		private void buttonCopy_Click(object sender, System.EventArgs e)
		{
			if(_pspPath == null)
				return;
			buttonCopy.Enabled = false;
			labelStatus.Text = "Copying contacts...";
			PSPFContactCopy copy = new PSPFContactCopy(_pspPath, checkBoxWAB.Checked, checkBoxOutlook.Checked);
			copy.IsDemo = _isDemo;
			copy.OnContactAdded += new PSPFContactCopy.ContactAddedEventHandler(copy_OnContactAdded);
			copy.OnAllContactsAdded += new EventHandler(copy_OnAllContactsAdded);
			Thread worker = new Thread(new ThreadStart(copy.addContactsToPSP));
			worker.Name = "PSPFeeder_contactsThread";
			// A background thread does not keep the process alive if the application exits while
			// contacts are still being copied.
			worker.IsBackground = true;
			worker.Start();
		}

		private void copy_OnContactAdded(object sender, PSPFContactCopy.ContactAddedEventArgs caea)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new PSPFContactCopy.ContactAddedEventHandler(copy_OnContactAdded), new object[] {sender, caea});
				return;
			}
			// Maximum is set before Value because a Value outside Minimum to Maximum throws;
			// contact 5 of 8 needs Maximum 8 first.
			progressBarCopy.Maximum = caea.totalContactCount;
			progressBarCopy.Value = caea.currentContact;
			labelStatus.Text = caea.phaseDescription + " Contact " + caea.currentContact + " of " + caea.totalContactCount + ".";
		}

		private void copy_OnAllContactsAdded(object sender, EventArgs e)
		{
			if(this.InvokeRequired)
			{
				this.BeginInvoke(new EventHandler(copy_OnAllContactsAdded), new object[] {sender, e});
				return;
			}
			labelStatus.Text = "Your contacts are on your PSP: open the bookmark \"PSPFeeder Address Book\" in its browser.";
			buttonCopy.Enabled = _pspPath != null;
		}

		private void InitializeComponent()
		{
			this.panelTop = new System.Windows.Forms.Panel();
			this.labelTitle = new System.Windows.Forms.Label();
			this.checkBoxOutlook = new System.Windows.Forms.CheckBox();
			this.checkBoxWAB = new System.Windows.Forms.CheckBox();
			this.buttonCopy = new System.Windows.Forms.Button();
			this.progressBarCopy = new System.Windows.Forms.ProgressBar();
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
			this.labelTitle.Text = "Copy your address books to your PSP Internet Browser.";
			// 
			// checkBoxOutlook
			// 
			this.checkBoxOutlook.Checked = true;
			this.checkBoxOutlook.Location = new System.Drawing.Point(16, 40);
			this.checkBoxOutlook.Name = "checkBoxOutlook";
			this.checkBoxOutlook.Size = new System.Drawing.Size(320, 20);
			this.checkBoxOutlook.Text = "Microsoft Outlook contacts";
			// 
			// checkBoxWAB
			// 
			this.checkBoxWAB.Checked = true;
			this.checkBoxWAB.Location = new System.Drawing.Point(16, 64);
			this.checkBoxWAB.Name = "checkBoxWAB";
			this.checkBoxWAB.Size = new System.Drawing.Size(320, 20);
			this.checkBoxWAB.Text = "Outlook Express / Windows Address Book";
			// 
			// buttonCopy
			// 
			this.buttonCopy.Enabled = false;
			this.buttonCopy.Location = new System.Drawing.Point(16, 96);
			this.buttonCopy.Name = "buttonCopy";
			this.buttonCopy.Size = new System.Drawing.Size(120, 24);
			this.buttonCopy.Text = "Copy to PSP";
			this.buttonCopy.Click += new System.EventHandler(this.buttonCopy_Click);
			// 
			// progressBarCopy
			// 
			this.progressBarCopy.Location = new System.Drawing.Point(16, 132);
			this.progressBarCopy.Name = "progressBarCopy";
			this.progressBarCopy.Size = new System.Drawing.Size(400, 16);
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(16, 156);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(600, 32);
			// 
			// PSPFAddressBook
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.checkBoxOutlook);
			this.Controls.Add(this.checkBoxWAB);
			this.Controls.Add(this.buttonCopy);
			this.Controls.Add(this.progressBarCopy);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.panelTop);
			this.Name = "PSPFAddressBook";
			this.Size = new System.Drawing.Size(696, 416);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
