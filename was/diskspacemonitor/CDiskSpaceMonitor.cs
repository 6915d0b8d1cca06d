/*
 * Polls a drive's disk space every three seconds through the Win32 GetDiskFreeSpaceEx call and
 * draws it as a bar with used and free labels. Each timer tick reads the sizes through
 * getDiskSpace, resizes a left-docked bar to the used share of the control's width and sets both
 * label texts. If both sizes come back zero, a gray overlay hides the bar and labels instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using was.utilities;

namespace was.diskspacemonitor
{
	public struct SDiskInfo
	{
		public ulong total;
		public ulong available;
	}

	public class CDiskSpaceMonitor : System.Windows.Forms.UserControl
	{
		private string _drive;
		private string _freeSpace;
		private string _usedSpace;
        private PictureBox pictureBoxGreen;
        private PictureBox pictureBoxMagenta;
        private Timer timerPeriodic;
		private System.ComponentModel.IContainer components;
		private PictureBox pictureBoxGray;
		private Label labelFree;
		private Label labelUsed;

		/// <summary>
		/// A tick with no drive set turns the timer off and leaves it off, so setting a drive here
		/// restarts polling.
		/// </summary>
		public string drive { set { _drive = value; timerPeriodic.Enabled = true; } }

		[DllImport("kernel32.dll")]
		public static extern bool GetDiskFreeSpaceEx(
			string lpDirectoryName,
			out ulong lpFreeBytesAvailable,
			out ulong lpTotalNumberOfBytes,
			out ulong lpTotalNumberOfFreeBytes);

		public CDiskSpaceMonitor()
		{
			InitializeComponent();
		}

		public CDiskSpaceMonitor(string drive)
		{
			InitializeComponent();

			_drive = drive;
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CDiskSpaceMonitor));
            this.pictureBoxGreen = new System.Windows.Forms.PictureBox();
            this.pictureBoxMagenta = new System.Windows.Forms.PictureBox();
            this.timerPeriodic = new System.Windows.Forms.Timer(this.components);
            this.pictureBoxGray = new System.Windows.Forms.PictureBox();
            this.labelFree = new System.Windows.Forms.Label();
            this.labelUsed = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pictureBoxGreen
            // 
			this.pictureBoxGreen.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxGreen.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGreen.Image")));
            this.pictureBoxGreen.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxGreen.Name = "pictureBoxGreen";
            this.pictureBoxGreen.Size = new System.Drawing.Size(192, 16);
            this.pictureBoxGreen.TabIndex = 0;
            this.pictureBoxGreen.TabStop = false;
            this.pictureBoxGreen.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxGreen_Paint);
            // 
            // pictureBoxMagenta
            // 
            this.pictureBoxMagenta.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBoxMagenta.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMagenta.Image")));
            this.pictureBoxMagenta.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxMagenta.Name = "pictureBoxMagenta";
            this.pictureBoxMagenta.Size = new System.Drawing.Size(8, 30);
            this.pictureBoxMagenta.TabIndex = 1;
            this.pictureBoxMagenta.TabStop = false;
            this.pictureBoxMagenta.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxMagenta_Paint);
            // 
            // timerPeriodic
            // 
            this.timerPeriodic.Enabled = true;
            this.timerPeriodic.Interval = 3000;
            this.timerPeriodic.Tick += new System.EventHandler(this.timerPeriodic_Tick);
            // 
            // pictureBoxGray
            // 
            this.pictureBoxGray.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxGray.Image")));
            this.pictureBoxGray.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxGray.Name = "pictureBoxGray";
            this.pictureBoxGray.Size = new System.Drawing.Size(192, 14);
            this.pictureBoxGray.TabIndex = 2;
            this.pictureBoxGray.TabStop = false;
            // 
            // labelFree
            // 
            this.labelFree.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelFree.ForeColor = System.Drawing.Color.White;
            this.labelFree.Location = new System.Drawing.Point(94, 16);
            this.labelFree.Name = "labelFree";
            this.labelFree.Size = new System.Drawing.Size(92, 17);
            this.labelFree.TabIndex = 3;
            this.labelFree.Text = "free";
            this.labelFree.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelUsed
            // 
            this.labelUsed.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUsed.ForeColor = System.Drawing.Color.White;
            this.labelUsed.Location = new System.Drawing.Point(2, 16);
            this.labelUsed.Name = "labelUsed";
            this.labelUsed.Size = new System.Drawing.Size(92, 17);
            this.labelUsed.TabIndex = 4;
            this.labelUsed.Text = "used";
            // 
            // CDiskSpaceMonitor
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.labelUsed);
            this.Controls.Add(this.labelFree);
            this.Controls.Add(this.pictureBoxGray);
            this.Controls.Add(this.pictureBoxMagenta);
            this.Controls.Add(this.pictureBoxGreen);
            this.Name = "CDiskSpaceMonitor";
            this.Size = new System.Drawing.Size(188, 30);
            this.ResumeLayout(false);

		}
		#endregion

		private static SDiskInfo getDiskSpace(string path)
		{
			SDiskInfo diskInfo = new SDiskInfo();

			// A missing path returns zero for total and available, which the tick takes as an
			// unavailable drive.
			if (!Directory.Exists(path))
				return diskInfo;

			DirectoryInfo di = new DirectoryInfo(path);
			// The API is given the root name, so "C:\data" is queried as "C:\".
			string driveLetter = di.Root.Name;

			ulong freeBytesAvailable = 0;
			ulong totalNumberOfBytes = 0;
			ulong totalNumberOfFreeBytes = 0;

			GetDiskFreeSpaceEx(driveLetter,
				out freeBytesAvailable,
				out totalNumberOfBytes,
				out totalNumberOfFreeBytes);

			diskInfo.total = totalNumberOfBytes;
			// This stores the drive's total free bytes, not freeBytesAvailable.
			diskInfo.available = totalNumberOfFreeBytes;

			return diskInfo;
		}

		private void timerPeriodic_Tick(object sender, System.EventArgs e)
		{
			// The timer stays off while this update runs and is turned back on below only when a
			// drive is set.
			timerPeriodic.Enabled = false;

			if (_drive != null && _drive != "")
			{

				SDiskInfo diskInfo = getDiskSpace(_drive);

				if (diskInfo.available == 0 && diskInfo.total == 0)
				{
					pictureBoxGray.Visible = true;
					labelFree.Visible = false;
					labelUsed.Visible = false;
					pictureBoxGray.BringToFront();
				}
				else
				{
					pictureBoxGray.Visible = false;
					labelFree.Visible = true;
					labelUsed.Visible = true;

					// For example, with 25 of 100 bytes free and a width of 188, the right edge is
					// 47 and the magenta bar becomes 141 wide, the used share.
					double percentage = (double)diskInfo.available / diskInfo.total;

					double newMagentaRightEdgeX = this.Width * percentage;						// percentage of this control's width

					pictureBoxMagenta.Width = this.Width - (int)(newMagentaRightEdgeX);

					_freeSpace = was.utilities.Utilities.formatFileSize(diskInfo.available);
					_usedSpace = was.utilities.Utilities.formatFileSize((diskInfo.total - diskInfo.available));

					// add word "free and "used" (for user to know what the numbers mean)
					labelFree.Text = _freeSpace + " free";
					labelUsed.Text = _usedSpace + " used";
				}

				this.Refresh();

				timerPeriodic.Enabled = true;
				
			}
		}

		private void pictureBoxGreen_Paint(object sender, PaintEventArgs e)
		{
			base.OnPaint(e);

		}

		private void pictureBoxMagenta_Paint(object sender, PaintEventArgs e)
		{
			base.OnPaint(e);
		}
    }
}
