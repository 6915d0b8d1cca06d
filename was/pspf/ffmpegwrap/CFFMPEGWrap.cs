/*
 * Runs an ffmpeg.exe kept in an "ffmpeg" folder beside this assembly, either to transcode a source
 * video into a PSP-format file or to grab a small thumbnail image. convert() checks its inputs and
 * starts a background thread. That thread builds the command line, runs ffmpeg hidden at
 * below-normal priority and blocks until it exits, then raises OnTranscodeProcessExited with
 * cancel and error flags. stop() kills the running process and deletes the partial output. While a
 * conversion runs, a 200 ms timer checks the process and flags an error if it reports no threads.
 * All paths share the single _process field, so each acts on whichever process was started last.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.IO;

namespace was.pspf.ffmpegwrap
{
	public enum EVideoFormat { H264 = 1, MPEG4 = 2 };
	public enum EVideoRatio { ASPECT_320X240 = 1, ASPECT_368X192 = 2 };
	/// <summary>
	/// cancelled mirrors _userCancel; exception and exceptionMessage are set only when starting or
	/// waiting on ffmpeg threw; ffmpegErrorTrapped comes from the timer's thread check.
	/// </summary>
	public struct TranscodeExitHandlerArguments
	{
		public bool cancelled;
		public bool exception;
		public string exceptionMessage;
		public bool ffmpegErrorTrapped;
	};
	public delegate void TranscodeExitedHandler(object sender, TranscodeExitHandlerArguments e);
	public class CFFMPEGWrap
	{
		public event TranscodeExitedHandler OnTranscodeProcessExited;
		public string _source;
		public string _destination;
		private EVideoRatio _ratio;
		private Thread _cnvThread;
		private EVideoFormat _outputFormat;
		private int _bitrate;
		private Process _process;
		private bool _userCancel;
		private bool _ffmpegErrorTrapped;
		/// <summary>
		/// Enabled only between setConversionIndicationRunning and
		/// setConversionIndicationNotRunning. Its Elapsed handler runs on a thread-pool thread,
		/// alongside the conversion thread.
		/// </summary>
		private System.Timers.Timer _conversionCheckTimer;
		private bool _conversionRunning;
		private string _title;

		public string source
		{
			set
			{
				this._source = value;
			}
		}
		public string destination
		{
			get
			{
				return this._destination;
			}
			set
			{
				this._destination = value;
			}
		}
		public EVideoRatio ratio
		{
			set
			{
				this._ratio = value;
			}
		}
		public EVideoFormat format
		{
			get
			{
				return _outputFormat;
			}
			set
			{
				_outputFormat = value;
			}
		}
		public int bitrate
		{
			set
			{
				this._bitrate = value;
			}
		}
		public string Title
		{
			set
			{
				this._title = value;
			}
		}
		public bool ConversionRunning
		{
			get
			{
				return _conversionRunning;
			}
		}

		public CFFMPEGWrap()
		{
			_conversionCheckTimer = new System.Timers.Timer(200);
			_conversionCheckTimer.Elapsed += new System.Timers.ElapsedEventHandler(_conversionCheckTimer_Elapsed);
		}
		/// <summary>
		/// Returns false without starting anything if the source file is missing, a previous ffmpeg
		/// process is still alive, or the extension after the last dot is .wmv in any case
		/// ("Clip.WMV" gives ".wmv"). True only means the thread started; the outcome arrives
		/// through the event.
		/// </summary>
		public bool convert()
		{
			if (!File.Exists(_source))
				return false;
			if (_process != null && !_process.HasExited)
				return false;

			if (_source.IndexOf(".") >= 0)
			{
				string ext = _source.Substring(_source.LastIndexOf(".")).ToLower().Trim();
				if (ext == ".wmv")
					return false;
			}

			_cnvThread = new Thread(new ThreadStart(cnvThread));
			_cnvThread.Name = "PSPFeeder video cnv thread";
			_cnvThread.Priority = ThreadPriority.Normal;
			_cnvThread.Start();
			return true;
		}
		public void stop()
		{
			try
			{
				// Set before the kill, so the conversion thread sees the cancel when ffmpeg ends.
				_userCancel = true;
				if (_process != null && !_process.HasExited)
					_process.Kill();
				if (_process != null)
					_process.WaitForExit(2000);

				try
				{
					if (File.Exists(destination))
						File.Delete(destination);
				}
				catch (Exception) { }
			}
			catch (Exception) { }
		}
		/// <summary>
		/// Backslash-escapes double quotes so a value can sit inside the quoted arguments, e.g. a"b
		/// becomes a\"b; null is returned as null, which the string concatenation turns into
		/// nothing.
		/// </summary>
		private static string escapeArg(string value)
		{
			if (value == null)
				return null;
			return value.Replace("\"", "\\\"");
		}
		private void cnvThread()
		{
			string videoSize;
			if (_ratio == EVideoRatio.ASPECT_368X192)
				videoSize = "368x192";
			else
				videoSize = "320x240";

			// ffmpeg.exe is expected in an ffmpeg folder beside this assembly, which is also the
			// working directory.
			string cnvDir = Assembly.GetExecutingAssembly().Location;

			if (cnvDir.LastIndexOf(Path.DirectorySeparatorChar) >= 0)
				cnvDir = cnvDir.Substring(0, cnvDir.LastIndexOf(Path.DirectorySeparatorChar));
			cnvDir = Path.Combine(cnvDir, "ffmpeg");

			string parms;

			// Only the MPEG4 branch uses _bitrate; the H264 branch has its rate written into the
			// string.
			if (_outputFormat == EVideoFormat.H264)
				parms = @" -i """ + escapeArg(_source) + @""" -acodec aac -ab 128 -vcodec h264 -b 1200 -ar 24000 -mbd 2 -coder 1 -cmp 2 -subcmp 2 -s " + videoSize + @" -r 30000/1001 -title """ + escapeArg(_title) + @""" -f psp -flags loop -trellis 2 -partitions parti4x4+parti8x8+partp4x4+partp8x8+partb8x8 -v 0 """ + escapeArg(_destination) + @"""";
			else
				parms = " -i \"" + escapeArg(_source) + "\" -acodec aac -ab 128 -vcodec mpeg4 -b  " + _bitrate +
					" -ar 24000 -mbd 2 -flags +4mv+trell -aic 2 -cmp 2 -subcmp 2 -s " + videoSize +
					" -r 30000/1001 -title \"" + escapeArg(_title) + "\" -f psp \"" + escapeArg(_destination) + "\"";

			_ffmpegErrorTrapped = false;
			// The last run's process has ended, so its handle is released first.
			if (_process != null)
				_process.Close();
			_process = new Process();
			_process.StartInfo.WorkingDirectory = cnvDir;
			_process.StartInfo.ErrorDialog = false;
			_process.StartInfo.FileName = Path.Combine(cnvDir, "ffmpeg.exe");
			_process.StartInfo.Arguments = parms;
			_process.StartInfo.CreateNoWindow = true;
			_process.StartInfo.ErrorDialog = false;
			_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			// Cleared here so a cancel from an earlier run does not mark this run as cancelled.
			_userCancel = false;
			try
			{
				_process.Start();
				_process.PriorityClass = ProcessPriorityClass.BelowNormal;
				setConversionIndicationRunning();
				_process.WaitForExit();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.ToString());

				// On a start or wait failure the handler is raised here, with exception set, and
				// only here.
				if (OnTranscodeProcessExited != null)
				{
					TranscodeExitHandlerArguments args = new TranscodeExitHandlerArguments();

					args.exception = true;
					args.exceptionMessage = ex.ToString();
					args.ffmpegErrorTrapped = false;

					OnTranscodeProcessExited(this, args);
					setConversionIndicationNotRunning();
				}


				// After a failure, waits briefly for the process, releases its handle and removes
				// any partial output. Errors are swallowed so the method can still clear the
				// running state.
				try
				{
					_process.WaitForExit(2000);
					_process.Close();
					if (File.Exists(_destination))
						File.Delete(_destination);
				}
				catch (Exception)
				{ }
				setConversionIndicationNotRunning();
				return;
			}

			// Normal exit path. The running state is cleared before raising the event, so handlers
			// see ConversionRunning as false; cancelled is true when stop() ended the process.
			setConversionIndicationNotRunning();
			if (OnTranscodeProcessExited != null)
			{
				TranscodeExitHandlerArguments args = new TranscodeExitHandlerArguments();

				args.cancelled = _userCancel;
				args.ffmpegErrorTrapped = _ffmpegErrorTrapped;

				OnTranscodeProcessExited(this, args);
				setConversionIndicationNotRunning();
			}
			_userCancel = false;
		}
		/// <summary>
		/// Runs synchronously on the caller's thread. ffmpeg seeks to 1 second and writes one 80x60
		/// mjpeg frame. Returns null if the source or destination is empty or ffmpeg fails to
		/// start; otherwise it returns the path even if no file was written.
		/// </summary>
		public string getThumbnail()
		{
			if (_source == null || _source == "" || _destination == null || _destination == "")
				return null;

			string cnvDir = Assembly.GetExecutingAssembly().Location;

			if (cnvDir.IndexOf(Path.DirectorySeparatorChar) >= 0)
				cnvDir = cnvDir.Substring(0, cnvDir.LastIndexOf(Path.DirectorySeparatorChar));

			// The thumbnail takes the video's name with a .THM extension, whatever the case of
			// the video's own extension.
			string outputFile = Path.ChangeExtension(_destination, "THM");

			string parms = " -i \"" + escapeArg(_source) + "\" -t 0.001 -ss 1 -vframes 1 -f mjpeg -s 80x60 \"" + escapeArg(outputFile) + "\"";

			// Reuses _process, so calling this while a conversion runs replaces the handle that
			// stop() and the timer use. An ended run's handle is released first.
			if (_process != null && !_conversionRunning)
				_process.Close();
			_process = new Process();
			_process.StartInfo.FileName = Path.Combine(cnvDir, "ffmpeg", "ffmpeg.exe");
			_process.StartInfo.Arguments = parms;
			_process.StartInfo.CreateNoWindow = true;
			_process.StartInfo.WorkingDirectory = Path.Combine(cnvDir, "ffmpeg");
			_process.StartInfo.ErrorDialog = false;
			_process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			// Deleted first so a thumbnail left from an earlier call is not mistaken for this
			// call's output.
			if (File.Exists(outputFile))
				File.Delete(outputFile);
			
			try
			{
				_process.Start();
			}
			catch (Exception)
			{
				return null;
			}
			
			_process.WaitForExit();
			return outputFile;
		}

		/// <summary>
		/// The timer is disabled while the check runs, so Elapsed calls cannot overlap.
		/// </summary>
		private void _conversionCheckTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			_conversionCheckTimer.Enabled = false;
			determineFFMPEGException();
			_conversionCheckTimer.Enabled = true;
		}
		/// <summary>
		/// A running process that reports zero threads is taken as ffmpeg having failed. The flag
		/// is only ever set here; cnvThread clears it before each run.
		/// </summary>
		private void determineFFMPEGException()
		{
			if (_conversionRunning && _process.Threads.Count == 0)
			{
				_ffmpegErrorTrapped = true;
			}
		}
		/// <summary>
		/// Called only after Process.Start succeeds, so the timer never checks a process that has
		/// not started.
		/// </summary>
		private void setConversionIndicationRunning()
		{
			_conversionRunning = true;
			_conversionCheckTimer.Enabled = true;
		}
		private void setConversionIndicationNotRunning()
		{
			_conversionRunning = false;
			_conversionCheckTimer.Enabled = false;
		}
	}
}
