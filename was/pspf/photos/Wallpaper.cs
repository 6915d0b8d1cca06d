using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Runtime.InteropServices;


namespace was.pspf.photos
{
	/// <summary>
	/// Sets the desktop wallpaper.
	/// Bitmap is written from temporary bitmap file, and loaded from a temp location, not the store location.
	/// This is in line with MSDN comment item 51711
	/// http://support.microsoft.com/?scid=kb%3Ben-us%3B51711&x=13&y=17
	/// which says that there can be sporadic unexpected beahviour if the file used to store the wallpaper bitmap
	/// is within an application controlled area.
	/// </summary>
	public sealed class Wallpaper
	{
		public enum Style : int {None = 0, Tiled, Centered, Stretched};
		public static string StorePath;

		/// <summary>
		/// Constructor.
		/// </summary>
		private Wallpaper() { }
		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		static extern int SystemParametersInfo (int uAction, int uParam, string lpvParam, int fuWinIni);

		const int SPI_SETDESKWALLPAPER = 20;
		const int SPIF_UPDATEINIFILE = 1;   
		const int SPIF_SENDWININICHANGE = 2;

		/// <summary>
		/// Sets the desktop wallpaper.
		/// </summary>
		/// <param name="wallbmp">Image to use as the wallpaper.</param>
		/// <param name="style">Desired style.</param>
		public static bool Set(ref System.Drawing.Image wallbmp, Wallpaper.Style style)
		{
			return SetWallpaper(ref wallbmp, style);
		}

		/// <summary>
		/// Sets the desktop wallpaper.
		/// </summary>
		/// <param name="img">Image to use as the wallpaper.</param>
		/// <param name="style">Desired style.</param>
		private static bool SetWallpaper(ref System.Drawing.Image img, Wallpaper.Style style)
		{
			try
			{
				// The same temp file is overwritten every time, so only the latest wallpaper image
				// is kept on disk.
				String tempPath = Path.Combine(Path.GetTempPath(), "wallpaper.bmp");
				Bitmap bitmap = new Bitmap(img); 

				// A path that already exists is overwritten; if Save throws, the writer is left
				// open and the file may stay locked.
				StreamWriter s = new StreamWriter(tempPath);
				bitmap.Save(s.BaseStream, ImageFormat.Bmp);
				s.Close();
				bitmap.Dispose();

				// Style.None changes no registry value, so the wallpaper keeps whatever style was
				// set before.
				RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
				if (style == Style.Stretched)
				{
					key.SetValue(@"WallpaperStyle", 2.ToString());
					key.SetValue(@"TileWallpaper", 0.ToString());
				}

				if (style == Style.Centered)
				{
					key.SetValue(@"WallpaperStyle", 1.ToString());
					key.SetValue(@"TileWallpaper", 0.ToString());
				}

				if (style == Style.Tiled)
				{
					// Tiling is controlled by TileWallpaper being 1; WallpaperStyle of 1 only
					// matters when tiling is off.
					key.SetValue(@"WallpaperStyle", 1.ToString());
					key.SetValue(@"TileWallpaper", 1.ToString());
				}
				key.Close();

				// The registry style is written before this call so that the refresh it triggers
				// picks up the new style; the return value is not checked, so a refusal still
				// reports true.
				SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, tempPath, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
			}
			catch (Exception e)
			{
				Console.WriteLine(" Error setting wallpaper : " + e.ToString());
				return false;
			}
			return true;
		}
	}
}
