using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace was.pspf.pspfhi
{
	/// <summary>
	/// Hosts a browser that shows the online start page, the upgrade page or the installed help.
	/// initializeHiControl picks which one.
	/// </summary>
	public class PSPFHiControl : System.Windows.Forms.UserControl
	{
		private bool _firstLoaded = false;
		private string _url;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.WebBrowser webBrowser;
	    private string _currentVersion;
	    private System.ComponentModel.Container components = null;

		public PSPFHiControl()
		{
			InitializeComponent();

            // Links in the page cannot take the user elsewhere, and dropped files do not open in
            // the control.
            webBrowser.AllowNavigation = false;
            webBrowser.AllowWebBrowserDrop = false;
		}

        /// <summary>
        /// The version request runs on the calling thread, which waits until the server answers or
        /// the request fails.
        /// </summary>
        public void initializeHiControl(string currentVersion)
        {
            _currentVersion = currentVersion;

            // FIRST! Attempt to obtain the online start page, then check the online version to see if
            // it is greater than our local version. If we cannot get the online version, then use the local version

            _url = @"http://updates.example/public/20060925-018/screenshots/hi_index.html";
            // OK, this is a hack. Usually we would want this data to be preserved in settings. 
            // instead, we just download it each time.
            string serv_version = CObtainCurrentVersion.FetchCurrentVersionString();

            if( serv_version == null)
            {
                // SECOND!!!!! We cannot read the onlinee version. Give up and do the old default.
                // we've got to be careful here. Sadly, this webcontrol only like to load html with the file:// protocol.
                // If we can't find the help directory, then we only have two idiot choices and have to chose
                // one or show a hopefully useful error. I will pick the one most likely to be correct: same directory asthe current EXE.
                // If we first look in our local help directory, then at least we attempt load something valid.
                _url = Assembly.GetExecutingAssembly().Location;

                if (_url.IndexOf(Path.DirectorySeparatorChar) >= 0)
                    _url = _url.Substring(0, _url.LastIndexOf(Path.DirectorySeparatorChar) );   // always worked in testing

                _url += @"\help\nc\english\index.html".Replace('\\', Path.DirectorySeparatorChar);
            }
            else
            { 
                // THIRD!!!!! We have the online version. See if it is newer than the on disk.
                try
                {
                    // Versions compare as numbers parsed under the current culture. With a period
                    // separator, 2.10 counts as lower than 2.9.
                    double a = Convert.ToDouble( serv_version );
                    double b = Convert.ToDouble( _currentVersion );
                    // Equal versions keep the start page. Only a strictly higher server value
                    // shows the upgrade page.
                    if( a > b)
                        _url = @"http://updates.example/public/20060925-018/screenshots/hi_upgrade.html";

                }
                catch(Exception)
                {
                    // if we can't convert the version numbers, we won't show the upgrade page.
                    if( _url.LastIndexOf(@"\") >= 0 )
                        _url = _url.Substring(0, _url.LastIndexOf(@"\") ) + @"\help\nc\english\index.html";
                }
            }// end else

            _firstLoaded = false;

            // skip this if null
            if( _url != null && _url != "")
                webBrowser.Url = new Uri( _url );
            this.Refresh();
        }// end of function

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
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.webBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser.Location = new System.Drawing.Point(0, 0);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.Size = new System.Drawing.Size(528, 384);
            this.webBrowser.TabIndex = 0;

            this.Controls.Add(this.webBrowser);
            this.Name = "PSPFHiControl";
            this.Size = new System.Drawing.Size(528, 384);
            this.ResumeLayout(false);

		}
		#endregion
	}// end of class
}//end of namespace
