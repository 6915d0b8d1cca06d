/*
 * Plays a queue of media tracks (plain file paths or SMovieItem entries) one after another in a
 * window that hosts a QuickTime ActiveX control, and exposes this through IMediaRouter. Callers
 * fill the queue with AddTrackToPlayList or setPlayList and start or advance it with SkipNext.
 * GetNextTrack then dequeues an entry, loads it into the control, starts playback and records the
 * movie's time scale and end time. When the control reports that the movie ended, the event
 * handler reports the track complete and loads the next entry; if the queue is empty, it hides the
 * window and raises the playlist-complete event. A 250 ms timer reports position and duration
 * while playing. The _playing and _paused flags, the saved pause position and _timeScale are
 * shared by all these paths, and every millisecond conversion depends on the _timeScale captured
 * when the current track loaded.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using was.mediarouter;

//------------------------------------------------------------------------
// Class : Class CQTWrapper (provides QT functionality)
//------------------------------------------------------------------------

namespace was.qtwrapper
{
    /// <summary>
    /// The form is both the video window and the router; with ControlBox off, the silver top bar is
    /// dragged to move it and the picture at its right end closes it.
    /// </summary>
    public class CQTWrapper : System.Windows.Forms.Form, IMediaRouter
    {

        ///////////////////////////////////////////////////////////////////////////

        // Delegate/Event Interface
        public event EventHandler OnPlayListCompleteEvent;
        /// <summary>
        /// Raised with true when a movie plays to its end, and with false when a queued file does
        /// not exist or loading it throws.
        /// </summary>
        public event TrackPlayCompleteEventHandler OnTrackCompleteEvent;
        /// <summary>
        /// Raised by the timer every 250 ms, but only while _playing is set; it passes position and
        /// duration in milliseconds and the current movie item.
        /// </summary>
        public event TimeProgressedEventHandler OnTimeProgressEvent;
        /// <summary>
        /// Raised only from the close picture, after playback has been stopped, the queue emptied
        /// and the window hidden.
        /// </summary>
        public event EventHandler OnWindowClosed;

        ///////////////////////////////////////////////////////////////////////////

        public int getVolume()
        {
            int volume = 0;

            // With no movie loaded the volume reads as 0.
            if(_qtinstalled && axQTActiveXPlugin1.Movie != null)
            {
                // The movie volume is scaled by 256, so 1.0 reads as 256 and 0.5 as 128;
                // Convert.ToInt16 rounds to the nearest whole number instead of truncating.
                volume = Convert.ToInt16 (axQTActiveXPlugin1.Movie.AudioVolume * 256);
            }

            return volume;
        }

        ///////////////////////////////////////////////////////////////////////////

        public void setVolume ( int volume )
        {
            if(_qtinstalled)
            {
                // This is the inverse of getVolume: 256 becomes 1.0 and 128 becomes 0.5; the float
                // cast keeps values below 256 from dividing down to 0 as integers.
                float f_volume = (float) volume / 256;

                // WORKAROUND FOR CRASH
                if(axQTActiveXPlugin1.Movie != null)
                {
                    axQTActiveXPlugin1.Movie.AudioVolume = f_volume;
                }

                // The value is stored even when no movie is loaded, because GetNextTrack applies
                // _volume to every newly loaded track.
                _volume = f_volume;
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        public bool IsPlaying ()
        {
            // Both flags false means stopped or nothing loaded; no method here sets both of them
            // to true.
            return _playing;
        }

        ///////////////////////////////////////////////////////////////////////////
        public bool IsPaused()
        {
            return _paused;
        }

        ///////////////////////////////////////////////////////////////////////////
        public string getCurrentlyPlayingArtist()
        {
           // _currentlyPlayingMovieItem changes only when a dequeued entry is an SMovieItem, so
           // after a plain path entry these getters still describe the item loaded before it.
           return _currentlyPlayingMovieItem.Artist;
        }

        ///////////////////////////////////////////////////////////////////////////
        public string getCurrentlyPlayingName()
        {
           return _currentlyPlayingMovieItem.Name;
        }

        ///////////////////////////////////////////////////////////////////////////
        public string getCurrentlyPlayingPath()
        {
           return _currentlyPlayingMovieItem.SourcePath;
        }

        ///////////////////////////////////////////////////////////////////////////

        // set track time 
        public void setTrackTime ( int tt )
        {
            // this is to handle a QT bug that causes QT to crash
            // if you give a position > than total track EndTime
            if( ConvertToTimeScale(tt) <= _trackPlayTimeMax )
            {
                // if state is playing, we need to stop first before we 
                // set the track time
                try
                {
                    // The position is changed only while the movie is stopped. Playback then
                    // restarts at normal rate (1.0) even if the movie was paused before, and the
                    // state says it is playing.
                    axQTActiveXPlugin1.Movie.Stop();
                    
                    // set new time
                    axQTActiveXPlugin1.Movie.Time = ConvertToTimeScale (tt);

                    // play again
                    axQTActiveXPlugin1.Movie.Play(1.0);
                    _playing = true;
                    _paused = false;
                }
                catch( Exception e )
                {
                    // Failures are only logged, so callers get no signal that the seek did not
                    // happen.
                    System.Console.WriteLine ("QTWrapper:TrackTime: Error setting QT track time pos");
                    System.Console.WriteLine (e.ToString());
                }
            }
        } // setTrackTime()

        ///////////////////////////////////////////////////////////////////////////

        // track time in millisecond
        public int getTrackTime()
        {
            // QT API can leave the app in hung state if allow this next call to proceed while QT
            // has no movie loaded, so that is checked first.
            
            // WORKAROUND FOR CRASH
            if( axQTActiveXPlugin1.Movie != null )
            {

                // This stays 0 unless _playing is set, so a paused track reads as position 0
                // rather than where it was paused.
                int returnValue = 0;
                
                // An empty URL means nothing is loaded; Stop, ClearPlayList and the close picture
                // all reset the URL to "".
                if( _playing && axQTActiveXPlugin1 != null  && axQTActiveXPlugin1.Movie.URL != "")
                {
                    try
                    {
                        // convert return value to milliseconds
                        returnValue = ConvertToMilliseconds (axQTActiveXPlugin1.Movie.Time);
                    }
                    catch( Exception e )
                    {
                        System.Console.WriteLine ("QTWrapper:TrackTime: QT GetTime call failed");
                        System.Console.WriteLine (e.ToString());
                        DisplayQTInfo();
                    }
                }

                return returnValue;
            
            }
            System.Console.WriteLine("QTWrapper:QT Status report error in Track Time " );
            DisplayQTInfo();
            return 0;
        } // getTrackTime()

        ///////////////////////////////////////////////////////////////////////////

        public int getTotalTrackTime()
        {
            // WORKAROUND FOR CRASH
            if( axQTActiveXPlugin1.Movie != null )
            {
                // return value is millisecond
                return ConvertToMilliseconds( axQTActiveXPlugin1.Movie.Duration );
            }
            // With no movie loaded, the duration reads as 0.
            return 0;
        } // getTotalTrackTime()
        
        ///////////////////////////////////////////////////////////////////////////
        
        public bool QTInstalled 
        {
            get{ return _qtinstalled; }
            // Play, Pause, Stop, ClearPlayList, setVolume and getVolume check this flag and return
            // early or return defaults when it is false.
            set{_qtinstalled = value;}
        }

        //////////////////////////////////////////////////////////
        // PRIVATES

        System.Collections.Queue _trackList = null;    
        /// <summary>
        /// The mouse position, relative to the top bar, where a drag started;
        /// panelControls_MouseMove measures movement from it.
        /// </summary>
        private System.Drawing.Point _initialMousePosition = new System.Drawing.Point();

        private bool _playing = false;
        private bool _paused = false;
        private float _volume = 0;
        /// <summary>
        /// True only between MouseDown and MouseUp on the top bar, and it gates window dragging.
        /// </summary>
        private bool _metalMoveMode = false;

        /// <summary>
        /// Starts true; it is cleared when the constructor's initialisation throws or when
        /// ClearPlayList fails.
        /// </summary>
        private bool _qtinstalled = true;

        /// <summary>
        /// The loaded movie's units per second; it stays 0 until a track loads, and both conversion
        /// helpers divide or multiply by it.
        /// </summary>
        private int _timeScale = 0;

        private SMovieItem _currentlyPlayingMovieItem;
        /// <summary>
        /// The current movie's EndTime in time-scale units; setTrackTime rejects any target past
        /// it, and it is reset to 0 by ClearPlayList and before the next track loads.
        /// </summary>
        private int _trackPlayTimeMax = 0;
        /// <summary>
        /// The position, in movie units, that Pause saved; a nonzero value makes Play seek back to
        /// it first, and 0 means nothing is saved, so a pause at time 0 cannot be told apart.
        /// </summary>
        private int _trackPauseTime = 0;

        /////////////////////////////////////////////////////////////////////

        public CQTWrapper()
        {
            
            // Required for Windows Form Designer support
            //
            try 
            {
                InitializeComponent();
                // initial init
                this.axQTActiveXPlugin1.QuickTimeTerminate();
                // If InitializeComponent or the terminate call throws, the catch marks QuickTime
                // as not installed and returns before the queue is created, so _trackList stays
                // null.
                this._qtinstalled = true;
            }
            catch( Exception e ) 
            { 
                System.Console.WriteLine("QTWrapper:QTWrapper : Init fail"); 
                System.Console.WriteLine (e.ToString());
                _qtinstalled = false; 
                return; 
            }

            // init my que
            this._trackList = new System.Collections.Queue();
            this._playing = false;
            this._trackPlayTimeMax = 0;
            this._trackPauseTime = 0;
            this._metalMoveMode = false;
        }

        /////////////////////////////////////////////////////////////////////

        private System.Windows.Forms.Panel panelControlbar;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// The hosted QuickTime control; its Movie is null while nothing is loaded, which is why
        /// most members check Movie before use.
        /// </summary>
        private AxQTOControlLib.AxQTControl axQTActiveXPlugin1;
        /// <summary>
        /// Enabled in InitializeComponent, so it ticks every 250 ms from the moment the form is
        /// created, whether or not anything is playing.
        /// </summary>
        private System.Windows.Forms.Timer timerTimeCheck;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Builds a 16-pixel top bar with the close picture at its right, lets the QuickTime
        /// control fill the rest of the form, and wires up the drag, close, QuickTime event, timer
        /// and Closing handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CQTWrapper));
            this.panelControlbar = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.axQTActiveXPlugin1 = new AxQTOControlLib.AxQTControl();
            this.timerTimeCheck = new System.Windows.Forms.Timer(this.components);
            this.panelControlbar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axQTActiveXPlugin1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControlbar
            // 
            this.panelControlbar.BackColor = System.Drawing.Color.Silver;
            this.panelControlbar.Controls.Add(this.pictureBox1);
            this.panelControlbar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControlbar.Location = new System.Drawing.Point(0, 0);
            this.panelControlbar.Name = "panelControlbar";
            this.panelControlbar.Size = new System.Drawing.Size(320, 16);
            this.panelControlbar.TabIndex = 0;
            this.panelControlbar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseUp);
            this.panelControlbar.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseMove);
            this.panelControlbar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelControls_MouseDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(304, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // axQTActiveXPlugin1
            // 
            this.axQTActiveXPlugin1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axQTActiveXPlugin1.Enabled = true;
            this.axQTActiveXPlugin1.Location = new System.Drawing.Point(0, 16);
            this.axQTActiveXPlugin1.Name = "axQTActiveXPlugin1";
            this.axQTActiveXPlugin1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axQTActiveXPlugin1.OcxState")));
            this.axQTActiveXPlugin1.Size = new System.Drawing.Size(320, 230);
            this.axQTActiveXPlugin1.TabIndex = 1;
            this.axQTActiveXPlugin1.QTEvent += new AxQTOControlLib._IQTControlEvents_QTEventEventHandler(this.axQTActiveXPlugin1_QTEvent);
            // 
            // timerTimeCheck
            // 
            this.timerTimeCheck.Enabled = true;
            this.timerTimeCheck.Interval = 250;
            this.timerTimeCheck.Tick += new System.EventHandler(this.timerTimeCheck_Tick);
            // 
            // CQTWrapper
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(320, 246);
            this.ControlBox = false;
            this.Controls.Add(this.axQTActiveXPlugin1);
            this.Controls.Add(this.panelControlbar);
            this.MinimizeBox = false;
            this.Name = "CQTWrapper";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.QTWrapper_Closing);
            this.panelControlbar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axQTActiveXPlugin1)).EndInit();
            this.ResumeLayout(false);

        }

        /////////////////////////////////////////////////////////////////////

        public void AddTrackToPlayList(string trackPath)
        {
            // The queue holds both strings and SMovieItem values, and GetNextTrack tells them
            // apart as it dequeues them.
            _trackList.Enqueue( trackPath );
        }

        /////////////////////////////////////////////////////////////////////

        public void AddTrackToPlayList( SMovieItem movieItem )
        {
            _trackList.Enqueue(movieItem);
        }

        /////////////////////////////////////////////////////////////////////
        // overrides existing queue

        public void setPlayList( ref System.Collections.Queue playQueue )
        {
            // A new queue is built from the given queue's elements, so later enqueues or dequeues
            // on either queue do not affect the other.
            _trackList =  new System.Collections.Queue ( playQueue );
        }
      
        /////////////////////////////////////////////////////////////////////

        // To stop (and reset)
        public void ClearPlayList()
        {
            if( !_qtinstalled ) { return; }
            
            _playing = false;
            _paused = false;

            try
            {
                _trackList.Clear();                     // clear the que
                // Any exception while clearing the queue or the URL marks QuickTime as
                // unavailable, which turns later Play, Pause and Stop calls into no-ops.
                axQTActiveXPlugin1.URL = "";
            }
            catch( Exception )
            {
                _qtinstalled = false;
            }

            // The end-time limit is reset so setTrackTime accepts no target position beyond 0
            // until a new track loads.
            _trackPlayTimeMax = 0;
            
        } // ClearPlayList()

        /////////////////////////////////////////////////////////////////////

        // Just play
        public void Play()
        {
            if( !_qtinstalled ) { return; }

            if( axQTActiveXPlugin1.Movie != null )
            {
                // Play resumes from the position Pause saved: for example, after a pause at 6000
                // units it sets Time back to 6000 and then clears the saved value, so a later Play
                // without a Pause does not seek.
                if( _trackPauseTime != 0 )
                {
                    axQTActiveXPlugin1.Movie.Time = _trackPauseTime;
                    _trackPauseTime = 0;
                }

                axQTActiveXPlugin1.Movie.Play (1.0);
                _playing = true;
                _paused = false;
            }
        } // Play()

        /////////////////////////////////////////////////////////////////////

        // Pause
        public bool Pause()
        {
            if( !_qtinstalled ) { return false; }

            // WORKAROUND FOR CRASH
            if( axQTActiveXPlugin1.Movie != null)
            {
                // remember current position
                try
                {
                    // If reading the time fails, the saved position falls back to 0, and Play then
                    // resumes from wherever the movie currently stands.
                    _trackPauseTime = axQTActiveXPlugin1.Movie.Time;
                }
                catch( Exception )
                {
                    _trackPauseTime = 0;
                    System.Console.WriteLine("Error");
                }

                // pause
                axQTActiveXPlugin1.Movie.Pause();
                
                _playing = false;
                _paused = true;

                // Pause returns true only when a movie was present to pause; otherwise no state
                // changes.
                return true;
            }
            
            // WORKAROUND FOR CRASH
            return false;

        } // Pause()
    
        /////////////////////////////////////////////////////////////////////

        // Stop
        public void Stop()
        {
            if( !_qtinstalled ) { return; }

            // A paused movie is stopped too; only a movie that is neither playing nor paused is left
            // as it is.
            if( !_playing && !_paused ) { return; } // logic for toggling to prevent stopping twice.

            // WORKAROUND FOR CRASH
            if( axQTActiveXPlugin1.Movie != null )
            {
                // reset
                _trackPauseTime = 0;

                // The saved pause position was cleared just before this, so a Play after Stop does
                // not seek back to an old position.
                axQTActiveXPlugin1.Movie.Stop();    // stop QT playing

                axQTActiveXPlugin1.URL = "";
                _playing = false;
                _paused = false;
            }
        } // Stop()

        /////////////////////////////////////////////////////////////////////

        // Skip Next
        public void SkipNext()
        {
            // With an empty queue, SkipNext does nothing and the current track keeps playing.
            if( _trackList.Count != 0 )
            {
                GetNextTrack();
            }

        } // Skip()

        /////////////////////////////////////////////////////////////////////

        private void GetNextTrack()
        {
            if ( _trackList.Count != 0 )
            {
                string trackFilePath;
                // The entry is dequeued before it is checked, so an entry that fails to load is
                // consumed and never retried.
                object obj = _trackList.Dequeue();
                if( obj is mediarouter.SMovieItem )
                {
                    _currentlyPlayingMovieItem = (mediarouter.SMovieItem) obj;
                    trackFilePath = _currentlyPlayingMovieItem.SourcePath;
                } 
                else 
                {
                    // Any entry that is not an SMovieItem is cast to string; an entry of another
                    // type throws here, outside the try block below.
                    trackFilePath = (string) obj;
                }

                // check if valid track file name 
                if( trackFilePath != "NOTFOUND" )
                {
                    
                    // check if file exist
                    if( System.IO.File.Exists( trackFilePath ) == false )
                    {
                        // track not found
                        System.Console.WriteLine("GetNext Track : " + trackFilePath + " -- NOT FOUND");                    
                        // A missing file reports failure but does not move on to the next entry; a
                        // path equal to "NOTFOUND" skips even this report and leaves the flags
                        // untouched.
                        ReportComplete ( false );
                        
                        _playing = false;
                        _paused = false;
                    }
                    else
                    {
                        // activate next track  
                        try
                        {
                            // load file to movie plugin control
                            axQTActiveXPlugin1.URL = trackFilePath;
                            // WORKAROUND FOR CRASH
                            if( axQTActiveXPlugin1.Movie != null)
                            {
                                // set volume level
                                axQTActiveXPlugin1.Movie.AudioVolume = _volume;

                                // remember TimeScale so we can convert return value later
                                _timeScale = axQTActiveXPlugin1.Movie.TimeScale;

                                // The listener is registered on each newly loaded movie, so
                                // axQTActiveXPlugin1_QTEvent hears about the end of every track
                                // and can advance the queue.
                                axQTActiveXPlugin1.Movie.EventListeners.Add (  QTOLibrary.QTEventClassesEnum.qtEventClassStateChange
                                    , QTOLibrary.QTEventIDsEnum.qtEventMovieDidEnd
                                    , 0, null );
                        
                                axQTActiveXPlugin1.Movie.Play (1.0);

                                Size = new Size ( this.Width+1, this.Height);
                        
                                // get the track play max time in case it is strange
                                _trackPlayTimeMax = axQTActiveXPlugin1.Movie.EndTime;
                        
                                // The flags are set only when the control produced a Movie;
                                // otherwise the flags and _trackPlayTimeMax keep their earlier
                                // values and no completion is reported.
                                _playing = true;
                                _paused = false;
                            }
                        }
                        catch( Exception e )
                        {
                            System.Console.WriteLine("Error:Trouble setting QT plugin parameters");
                            System.Console.WriteLine (e.ToString());
                            DisplayQTInfo();

                            // Only _playing is cleared on this path; _paused keeps whatever value
                            // it had before the load.
                            _playing = false;

                            ReportComplete ( false );
                        }
                    }
                }
            }

        }// GetNextTrack()

        /////////////////////////////////////////////////////////////////////
        // hides video plugin completly

        public void hideWrapper()
        {
            // The form stays shown but is borderless, 0×0 and out of the taskbar, so the control
            // keeps a shown host window while nothing is visible.
            this.FormBorderStyle = FormBorderStyle.None;
            this.Visible = true;
            this.Show();
            this.ShowInTaskbar = false;
            this.Size = new Size ( 0, 0 );
            this.TopMost = false;
        }

        /////////////////////////////////////////////////////////////////////
        // show video plugin

        public void showWrapper()
        {
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Visible = true;
            this.ShowInTaskbar = true;
            this.Show();
            // The size is reset to 330×250 on every show, which discards any earlier resizing.
            this.Size = new Size ( 330, 250);
            this.TopMost = true;
            this.StartPosition = FormStartPosition.CenterParent;
        }
        
        /////////////////////////////////////////////////////////////////////
        // release all control we created
        private void QTWrapper_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The early return and the control calls sit inside the try block, so errors from
                // the control during close are swallowed and never cancel the close.
                if( !_qtinstalled ) { return; }

                axQTActiveXPlugin1.URL = "";
                axQTActiveXPlugin1.QuickTimeTerminate();  // tell the plugin we are closing
            }
            catch( Exception )
            {
            }
        }

        /////////////////////////////////////////////////////////////////////
        
        private void panelControls_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this._metalMoveMode = true;

            this._initialMousePosition.X = e.X;
            this._initialMousePosition.Y = e.Y;
        }

        /////////////////////////////////////////////////////////////////////

        private void panelControls_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this._metalMoveMode = false;
        }

        /////////////////////////////////////////////////////////////////////

        private void panelControls_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if( this._metalMoveMode )
            {
                // e.X and e.Y are relative to the bar, so the window moves by the cursor's offset
                // from the grab point; for example, grabbing at (50,8) and moving to (60,5) adds
                // 10 to Left and −3 to Top, which puts the cursor back at (50,8) on the bar.
                this.Left += e.X - this._initialMousePosition.X;
                this.Top += e.Y - this._initialMousePosition.Y;
            }
        }

        /////////////////////////////////////////////////////////////////////
        // DEBUG HELPER
        private void DisplayQTInfo()
        {
            // Any failure, including having no movie loaded, is ignored, so this logging helper
            // never throws.
            try
            {
                System.Console.WriteLine ("QT File:" + axQTActiveXPlugin1.Movie.URL );
                System.Console.WriteLine ("QT Time Scale:" + axQTActiveXPlugin1.Movie.TimeScale.ToString() );
                System.Console.WriteLine ("---");
            }
            catch{}
        }

        /////////////////////////////////////////////////////////////////////
        // MEDIA IO / TimeProgressed EVENT
        /////////////////////////////////////////////////////////////////////

        private void ReportComplete( bool status )
        {
            // Subscribers run synchronously, before the caller goes on to change the flags or load
            // the next track.
            if(OnTrackCompleteEvent != null)
            {
                OnTrackCompleteEvent(this,status);
            }
        }
        
        // convert the unit QT uses to millisecond
        private int ConvertToMilliseconds (int timeunit )
        {
            // For example, a time scale of 600 gives a factor of 0.6, so 3000 units become 5000
            // ms.
            float qtfactor = (float)_timeScale / 1000;
            return (int)(timeunit / qtfactor);
        }

        // convert the unit millisecond to QT uses
        private int ConvertToTimeScale (int milliseconds )
        {
            float qtfactor = (float)_timeScale / 1000;
            // This is the inverse conversion: 5000 ms × 0.6 gives 3000 units, and the int cast
            // truncates any fraction toward zero.
            return (int)(milliseconds * qtfactor);
        }


        /////////////////////////////////////////////////////////////////////
        // EVENT HANDLERS
        /////////////////////////////////////////////////////////////////////

        private void pictureBox1_Click(object sender, System.EventArgs e)
        {
            // Clicking the picture stops playback, clears the URL, empties the queue, clears the
            // saved position and hides the window without raising any track or playlist completion
            // event.
            if( axQTActiveXPlugin1.Movie != null )
            {
                axQTActiveXPlugin1.Movie.Stop();
            }
            axQTActiveXPlugin1.URL = "";
            _trackList.Clear();
            _trackPauseTime = 0;

            this._paused = false;
            this._playing = false;

            this.Hide();

            if(OnWindowClosed != null)
            {
                OnWindowClosed( this, new System.EventArgs() );
            }
        }

        /////////////////////////////////////////////////////////////////////

        private void axQTActiveXPlugin1_QTEvent(object sender, AxQTOControlLib._IQTControlEvents_QTEventEvent e)
        {
            // alert app
            QTOLibrary.QTEventIDsEnum QTMovieEvent = (QTOLibrary.QTEventIDsEnum)e.eventID;

            // Only the movie-ended event is acted on; every other QuickTime event is ignored.
            switch(QTMovieEvent) 
            {
                case    QTOLibrary.QTEventIDsEnum.qtEventMovieDidEnd:
                    
                    // Completion is reported before the next track loads, so handlers still see
                    // the finished track as the current item.
                    ReportComplete ( true );
                     
                    if ( _trackList.Count != 0 )
                    {
                        _trackPlayTimeMax = 0;  // set to zero so we recheck with the new track

                        GetNextTrack();
                    }
                    else
                    {
                        this._playing = false;
                        this._paused = false;

                        // When the playlist runs out, the window hides itself before notifying
                        // subscribers.
                        this.Hide();

                        if(OnPlayListCompleteEvent != null)
                        {
                            OnPlayListCompleteEvent( this, new System.EventArgs() );
                        }

                    }
                    break;
                default:
                    break;
            }
        }

        /////////////////////////////////////////////////////////////////////

        // Time Event
        private void timerTimeCheck_Tick(object sender, System.EventArgs e)
        {
            // Any exception, including one thrown by an OnTimeProgressEvent subscriber, is
            // swallowed so the timer keeps ticking.
            try
            {
                 if( axQTActiveXPlugin1 == null )
                {
                    return;
                }

            // WORKAROUND FOR CRASH
                if( axQTActiveXPlugin1.Movie != null)
                {
                    if( _playing && OnTimeProgressEvent != null )
                    {
                        // Position and duration are both converted with the current time scale;
                        // for example, at 600 units per second, Time 1200 reports 2000 ms.
                        OnTimeProgressEvent ( this , ConvertToMilliseconds ( axQTActiveXPlugin1.Movie.Time ) ,
                                                   ConvertToMilliseconds ( axQTActiveXPlugin1.Movie.Duration ),
                                                   _currentlyPlayingMovieItem);
                    }
                }
            }
            catch( Exception )
            {
            }
        }

        // Interface Methods Implementation

        #region IMediaRouter Members

        void IMediaRouter.Close()
        {
            // This explicit interface method forwards to Form.Close, which raises Closing, so
            // QTWrapper_Closing clears the URL and terminates the control.
            this.Close();
        }

        #endregion
    } // class
} // Namespace
