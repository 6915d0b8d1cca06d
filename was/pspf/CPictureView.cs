/*
 * Form whose picture box fills the window and zooms, so an image set through displayedImage keeps
 * its aspect ratio at any window size.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace was.pspf
{
	/// <summary>
	/// A window that shows one photo, scaled to fit.
	/// </summary>
	public class CPictureView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PictureBox pictureBoxPhoto;

		public CPictureView()
		{
			InitializeComponent();
		}

		public Image displayedImage
		{
			set { pictureBoxPhoto.Image = value; }
		}

		private void InitializeComponent()
		{
			this.pictureBoxPhoto = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBoxPhoto
			// 
			this.pictureBoxPhoto.BackColor = System.Drawing.Color.Black;
			this.pictureBoxPhoto.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxPhoto.Name = "pictureBoxPhoto";
			this.pictureBoxPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			// 
			// CPictureView
			// 
			this.ClientSize = new System.Drawing.Size(480, 360);
			this.Controls.Add(this.pictureBoxPhoto);
			this.Name = "CPictureView";
			this.Text = "Photo";
			this.ResumeLayout(false);
		}
	}
}
