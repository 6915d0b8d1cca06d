using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PSPFeeder.Tests
{
	/// <summary>
	/// Answers the modal windows that a panel opens, one step each in turn, as a person would.
	/// A window that no step is left for is closed and counted in Unexpected.
	/// </summary>
	public sealed class Answer : IDisposable
	{
		private readonly Timer _timer = new Timer();
		private readonly Queue<Action<Form>> _steps;
		private readonly HashSet<Form> _seen = new HashSet<Form>();
		public readonly List<string> Seen = new List<string>();
		public int Unexpected;

		private Answer(Action<Form>[] steps)
		{
			_steps = new Queue<Action<Form>>(steps);
			_timer.Interval = 50;
			_timer.Tick += delegate { Step(); };
			_timer.Start();
		}

		public static Answer With(params Action<Form>[] steps)
		{
			return new Answer(steps);
		}

		private void Step()
		{
			foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (!f.Modal || !f.Visible || _seen.Contains(f))
					continue;
				_seen.Add(f);
				Seen.Add(f.Text + ": " + string.Join(" ", Controls(f).OfType<Label>().Select(l => l.Text)));
				if (_steps.Count == 0)
				{
					Unexpected++;
					f.Close();
				}
				else
					_steps.Dequeue()(f);
			}
		}

		/// <summary>Presses the button with this caption.</summary>
		public static Action<Form> Click(string caption)
		{
			return f => Controls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == caption).PerformClick();
		}

		/// <summary>Types the files' paths into a file dialog and presses its accept button.</summary>
		public static Action<Form> Files(params string[] paths)
		{
			return f =>
			{
				TestFolders.WaitFor(() => !ThumbnailsPending(f));
				ComboBox name = Controls(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				name.Text = paths.Length == 1 ? paths[0] : string.Join(" ", paths.Select(p => "\"" + p + "\""));
				Controls(f).OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
		}

		/// <summary>
		/// Mono's file dialog makes a thumbnail of each image it lists on a thread that waits on the
		/// window for each one, and closing the dialog meanwhile deadlocks: so files are typed only
		/// once every listed image has its thumbnail.
		/// </summary>
		private static bool ThumbnailsPending(Form f)
		{
			const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
			foreach (ListViewItem item in Controls(f).OfType<ListView>().SelectMany(v => v.Items.Cast<ListViewItem>()))
			{
				PropertyInfo entryOf = item.GetType().GetProperty("FSEntry", any);
				object entry = entryOf == null ? null : entryOf.GetValue(item);
				if (entry != null && (bool)entry.GetType().GetMethod("IsImageFile", any).Invoke(entry, null) && entry.GetType().GetProperty("Image", any).GetValue(entry) == null)
					return true;
			}
			return false;
		}

		public static IEnumerable<Control> Controls(Control c)
		{
			foreach (Control x in c.Controls)
			{
				yield return x;
				foreach (Control y in Controls(x))
					yield return y;
			}
		}

		public void Dispose()
		{
			_timer.Stop();
			_timer.Dispose();
		}
	}
}
