/*
 * Drives the internet panel against .url shortcuts written into the profile's Favorites folder and
 * a card directory from Make. It checks what the panel lists and what it copies into the card's
 * browser bookmarks file. xUnit builds a new instance for each test, so the constructor clears
 * Favorites and hosts a fresh panel, and Dispose closes its window. Within a test the panel is
 * initiated first, then given pspPath, then the copy handler runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using was.pspf.internet;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	/// <summary>
	/// Works on the Favorites folder of the profile, which Mono reads from HOME: the tests' own home,
	/// emptied at the start of each test.
	/// </summary>
	public class InternetPanelTests : IDisposable
	{
		/// <summary>
		/// The profile's Favorites folder. The constructor deletes it so a test starts with no
		/// shortcuts, and Shortcut writes files beneath it.
		/// </summary>
		private readonly string _favorites = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Favorites");
		private readonly string _card = Make();
		private readonly PSPFInternetControl _panel = new PSPFInternetControl();
		private readonly Form _window;

		public InternetPanelTests()
		{
			if (Directory.Exists(_favorites)) Directory.Delete(_favorites, true);
			_window = Host(_panel);
		}

		public void Dispose()
		{
			_window.Close();
		}

		private void Shortcut(string path, string url)
		{
			// Writes a minimal .url file in ASCII, with both a DEFAULT BASEURL line and an
			// InternetShortcut URL line.
			Write(Path.Combine(_favorites, path), System.Text.Encoding.ASCII.GetBytes("[DEFAULT]\r\nBASEURL=" + url + "\r\n[InternetShortcut]\r\nURL=" + url + "\r\n"));
		}

		/// <summary>
		/// The card's bookmarks file, the same file the copy handler writes into.
		/// </summary>
		private string Bookmarks { get { return Path.Combine(_card, "PSP", "SYSTEM", "BROWSER", "bookmarks.html"); } }

		[Fact]
		public void FavoritesAreListedAndCopiedOnce()
		{
			Shortcut("News.url", "http://news.example/");
			// A shortcut inside a subfolder is listed alongside the top-level one.
			Shortcut(Path.Combine("Links", "Shop.url"), "http://shop.example/");
			// News is bookmarked in advance, so the copy must skip it and add only Shop.
			was.pspf.htmlgen.CPSPBookmarks.AddBookmark("News", "http://news.example/", _card + @"\PSP\SYSTEM\BROWSER\bookmarks.html");
			_panel.initiateinternetControl(false);
			ListView list = Get<ListView>(_panel, "listViewFavorites");
			// Each row shows the shortcut name without .url and then its URL. Sorting makes the
			// check independent of listing order.
			Assert.Equal(new[] { "News http://news.example/", "Shop http://shop.example/" },
				list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text).OrderBy(t => t));

			_panel.pspPath = _card;
			Click(_panel, "buttonCopy_Click");
			string data = File.ReadAllText(Bookmarks);
			Assert.Contains(">Shop</A>", data);
			Assert.Equal(data.IndexOf(">News</A>"), data.LastIndexOf(">News</A>"));
			// The status starts with the number of favorites found, two here.
			Assert.StartsWith("2 favorites", Get<Label>(_panel, "labelStatus").Text);
		}

		[Fact]
		public void NoFavoritesWritesNothing()
		{
			_panel.initiateinternetControl(false);
			_panel.pspPath = _card;
			Click(_panel, "buttonCopy_Click");
			// With an empty Favorites folder the copy must not create the bookmarks file at all.
			Assert.False(File.Exists(Bookmarks));
			_panel.pspDisconnect();
			// After disconnection the copy button is disabled.
			Assert.False(Get<Button>(_panel, "buttonCopy").Enabled);
		}
	}
}
