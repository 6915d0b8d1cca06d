using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace PSPFeeder.Tests
{
	/// <summary>
	/// Folders and files that the tests make, and reach into the panels as the program joins them.
	/// </summary>
	public static class TestFolders
	{
		/// <summary>A new empty folder under the temp folder for each call.</summary>
		public static string Make()
		{
			string dir = Path.Combine(Path.GetTempPath(), "pspf-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static string Write(string path, byte[] data)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			System.IO.File.WriteAllBytes(path, data);
			return path;
		}

		/// <summary>An image file of the format its extension names.</summary>
		public static string Picture(string path, int width = 8, int height = 6)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (Bitmap b = new Bitmap(width, height))
				b.Save(path, path.EndsWith(".jpg") ? ImageFormat.Jpeg : ImageFormat.Png);
			return path;
		}

		public static byte[] Png()
		{
			using (MemoryStream ms = new MemoryStream())
			using (Bitmap b = new Bitmap(8, 6))
			{
				b.Save(ms, ImageFormat.Png);
				return ms.ToArray();
			}
		}

		/// <summary>A silent PCM wave of the given length.</summary>
		public static string Wav(string path, int milliseconds)
		{
			int bytes = 8000 * milliseconds / 1000;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + bytes); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(8000); w.Write((short)1); w.Write((short)8);
			w.Write(Encoding.ASCII.GetBytes("data")); w.Write(bytes);
			for (int i = 0; i < bytes; i++) w.Write((byte)128);
			return Write(path, ms.ToArray());
		}

		/// <summary>A PSF block holding text entries: "\0PSF", version, table offsets, index, keys, values.</summary>
		public static byte[] Psf(params string[] keysAndValues)
		{
			int n = keysAndValues.Length / 2;
			MemoryStream keys = new MemoryStream(), values = new MemoryStream(), index = new MemoryStream();
			BinaryWriter iw = new BinaryWriter(index);
			for (int i = 0; i < n; i++)
			{
				byte[] value = Encoding.ASCII.GetBytes(keysAndValues[2 * i + 1] + "\0");
				iw.Write((ushort)keys.Length); iw.Write((byte)4); iw.Write((byte)2);
				iw.Write((uint)value.Length); iw.Write((uint)value.Length); iw.Write((uint)values.Length);
				byte[] key = Encoding.ASCII.GetBytes(keysAndValues[2 * i] + "\0");
				keys.Write(key, 0, key.Length);
				values.Write(value, 0, value.Length);
			}
			MemoryStream psf = new MemoryStream();
			BinaryWriter w = new BinaryWriter(psf);
			w.Write(Encoding.ASCII.GetBytes("\0PSF")); w.Write(0x101);
			w.Write((uint)(20 + index.Length)); w.Write((uint)(20 + index.Length + keys.Length)); w.Write((uint)n);
			w.Write(index.ToArray()); w.Write(keys.ToArray()); w.Write(values.ToArray());
			return psf.ToArray();
		}

		/// <summary>A PBP package: header of offsets, then the PSF block and the icon.</summary>
		public static byte[] Pbp(string title, string discId)
		{
			byte[] psf = Psf("DISC_ID", discId, "TITLE", title);
			byte[] png = Png();
			MemoryStream pbp = new MemoryStream();
			BinaryWriter w = new BinaryWriter(pbp);
			w.Write(Encoding.ASCII.GetBytes("\0PBP")); w.Write(0x10000);
			uint first = 40, icon = (uint)(40 + psf.Length);
			w.Write(first); w.Write(icon); w.Write((uint)(icon + png.Length));
			for (int i = 0; i < 5; i++) w.Write((uint)(icon + png.Length));
			w.Write(psf); w.Write(png); w.Write(new byte[psf.Length]);
			return pbp.ToArray();
		}

		/// <summary>A saved game as the device keeps it: PARAM.SFO with the title at byte 4784, ICON0.PNG, DATA.BIN.</summary>
		public static string Save(string card, string name, string title)
		{
			string dir = Path.Combine(card, "PSP", "SAVEDATA", name);
			byte[] sfo = new byte[4784 + 112];
			Encoding.ASCII.GetBytes(title).CopyTo(sfo, 4784);
			Write(Path.Combine(dir, "PARAM.SFO"), sfo);
			Write(Path.Combine(dir, "ICON0.PNG"), Png());
			Write(Path.Combine(dir, "DATA.BIN"), new byte[2048]);
			return dir;
		}

		/// <summary>Shows a panel in a window, as the main window holds it.</summary>
		public static Form Host(Control panel)
		{
			Form f = new Form();
			f.ClientSize = new Size(830, 500);
			panel.Dock = DockStyle.Fill;
			f.Controls.Add(panel);
			f.Show();
			Application.DoEvents();
			return f;
		}

		/// <summary>
		/// Runs the panel's drop handler for data let go just inside the bounds of a node or item of
		/// the target, or outside every one when no bounds are given. Files are copied, items moved.
		/// </summary>
		public static void Drop(object panel, string handler, Control target, object data, Rectangle? on = null)
		{
			Point at = on == null ? new Point(-1, -1) : target.PointToScreen(new Point(on.Value.X + 2, on.Value.Y + 2));
			DragDropEffects effect = data is string[] ? DragDropEffects.Copy : DragDropEffects.Move;
			IDataObject d = data is string[] ? new DataObject(DataFormats.FileDrop, data) : new DataObject(data);
			Call(panel, handler, target, new DragEventArgs(d, 0, at.X, at.Y, effect, effect));
		}

		/// <summary>Selects the tree's root and scrolls its last folder to the top, away from the root.</summary>
		public static void ScrollPastRoot(TreeView tree)
		{
			tree.Nodes[0].Expand();
			tree.SelectedNode = tree.Nodes[0];
			tree.TopNode = tree.Nodes[0].LastNode;
			Application.DoEvents();
		}

		/// <summary>Runs the window's messages until the condition holds (ten seconds at most).</summary>
		public static bool WaitFor(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			Application.DoEvents();
			return condition();
		}

		public static void Set(object o, string field, object value)
		{
			o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
		}

		public static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		public static object Call(object o, string method, params object[] args)
		{
			return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args);
		}

		/// <summary>Runs a click handler as a click on the control would.</summary>
		public static void Click(object o, string handler)
		{
			Call(o, handler, o, EventArgs.Empty);
			Application.DoEvents();
		}
	}
}
