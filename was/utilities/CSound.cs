using System;
using System.IO;
using System.Media;

namespace was.utilities
{
	/// <summary>
	/// Plays a wave held in a stream without blocking the caller.
	/// </summary>
	public class CSound
	{
		private Stream _wave;

		public CSound(Stream wave)
		{
			_wave = wave;
		}

		/// <summary>
		/// Does nothing for a missing stream or a machine that has no sound device.
		/// </summary>
		public void Play()
		{
			if (_wave == null)
				return;
			try
			{
				new SoundPlayer(_wave).Play();
			}
			catch (Exception)
			{
			}
		}
	}
}
