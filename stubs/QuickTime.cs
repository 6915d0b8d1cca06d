// Stand-in for the QuickTime ActiveX player (AxQTOControlLib, QTOLibrary), which cannot be had
// here: a plain control (not an AxHost) with only the members CQTWrapper calls. A movie takes
// its file from URL; its length comes from Debian's ffprobe. While playing, Time follows the
// clock; at the end the movie-did-end event is raised to the listeners that asked for it. No
// sound or picture is rendered. With the environment variable PSPF_QUICKTIME=absent the control
// cannot be created, as when QuickTime is not installed.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace QTOLibrary
{
	public enum QTEventClassesEnum { qtEventClassStateChange = 1 }
	public enum QTEventIDsEnum { qtEventMovieDidEnd = 1 }

	public class QTEventListeners
	{
		internal bool MovieDidEnd;

		public void Add(QTEventClassesEnum eventClass, QTEventIDsEnum eventID, int phase, object refCon)
		{
			if (eventID == QTEventIDsEnum.qtEventMovieDidEnd)
				MovieDidEnd = true;
		}
	}

	public class QTMovie
	{
		private readonly Stopwatch _clock = new Stopwatch();
		private int _start;

		public QTMovie(string url)
		{
			URL = url;
			TimeScale = 600;
			Duration = (int)(ProbeSeconds(url) * TimeScale);
			EventListeners = new QTEventListeners();
		}

		public string URL { get; private set; }
		public int TimeScale { get; private set; }
		public int Duration { get; private set; }
		public int EndTime { get { return Duration; } }
		public float AudioVolume { get; set; }
		public QTEventListeners EventListeners { get; private set; }

		public int Time
		{
			get { return Math.Min(Duration, _start + (int)(_clock.ElapsedMilliseconds * TimeScale / 1000)); }
			set { _start = value; if (_clock.IsRunning) _clock.Restart(); else _clock.Reset(); }
		}

		public bool Playing { get { return _clock.IsRunning; } }

		public void Play(double rate) { _clock.Start(); }

		public void Pause() { int now = Time; _clock.Reset(); _start = now; }

		public void Stop() { Pause(); }

		private static double ProbeSeconds(string path)
		{
			try
			{
				ProcessStartInfo psi = new ProcessStartInfo("ffprobe", "-v error -show_entries format=duration -of csv=p=0 \"" + path.Replace('\\', Path.DirectorySeparatorChar) + "\"");
				psi.UseShellExecute = false;
				psi.RedirectStandardOutput = true;
				using (Process p = Process.Start(psi))
				{
					string text = p.StandardOutput.ReadToEnd().Trim();
					p.WaitForExit();
					return double.Parse(text, CultureInfo.InvariantCulture);
				}
			}
			catch (Exception)
			{
				return 0;
			}
		}
	}
}

namespace AxQTOControlLib
{
	public class _IQTControlEvents_QTEventEvent
	{
		public int eventClass;
		public int eventID;

		public _IQTControlEvents_QTEventEvent(int eventClass, int eventID)
		{
			this.eventClass = eventClass;
			this.eventID = eventID;
		}
	}

	public delegate void _IQTControlEvents_QTEventEventHandler(object sender, _IQTControlEvents_QTEventEvent e);

	public class AxQTControl : Control, ISupportInitialize
	{
		private readonly Timer _endCheck = new Timer();
		private QTOLibrary.QTMovie _movie;

		public event _IQTControlEvents_QTEventEventHandler QTEvent;

		public AxQTControl()
		{
			if (Environment.GetEnvironmentVariable("PSPF_QUICKTIME") == "absent")
				throw new InvalidOperationException("QuickTime is not installed");
			_endCheck.Interval = 100;
			_endCheck.Tick += delegate { CheckEnd(); };
			_endCheck.Start();
		}

		public AxHost.State OcxState { get; set; }

		public QTOLibrary.QTMovie Movie { get { return _movie; } }

		/// <summary>Loads the file as the movie; an empty or missing path leaves no movie.</summary>
		public string URL
		{
			get { return _movie == null ? "" : _movie.URL; }
			set { _movie = (value != null && File.Exists(value)) ? new QTOLibrary.QTMovie(value) : null; }
		}

		public void QuickTimeTerminate()
		{
			if (_movie != null)
				_movie.Stop();
		}

		private void CheckEnd()
		{
			QTOLibrary.QTMovie m = _movie;
			if (m == null || !m.Playing || m.Time < m.Duration)
				return;
			m.Stop();
			if (m.EventListeners.MovieDidEnd && QTEvent != null)
				QTEvent(this, new _IQTControlEvents_QTEventEvent((int)QTOLibrary.QTEventClassesEnum.qtEventClassStateChange, (int)QTOLibrary.QTEventIDsEnum.qtEventMovieDidEnd));
		}

		public void BeginInit() { }
		public void EndInit() { }

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_endCheck.Dispose();
			base.Dispose(disposing);
		}
	}
}
