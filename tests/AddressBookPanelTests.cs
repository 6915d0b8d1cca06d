/*
 * Runs the address book panel end to end against contacts read from vCard files. Each test gets
 * its own card folder, Outlook folder and address book folder, and points the process-wide
 * environment variables at the last two before the panel is hosted in a window. Copy sets the demo
 * flag, sets the card path, clicks copy, waits for the status text and then returns the written
 * index page. The tests check three things: pages are merged and sorted across both sources, the
 * demo stops at five contacts, and an empty index is written when no source yields contacts.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using was.pspf.addressbook;
using Xunit;
using static PSPFeeder.Tests.TestFolders;

namespace PSPFeeder.Tests
{
	public class AddressBookPanelTests : IDisposable
	{
		private readonly string _card = Make();
		private readonly string _outlook = Make();
		private readonly string _book = Make();
		private readonly PSPFAddressBook _panel = new PSPFAddressBook();
		private readonly Form _window;

		public AddressBookPanelTests()
		{
			// The variables are read by the contact sources when a copy runs, so they must be set
			// before any Copy call. Dispose sets them back to null, so later tests fall back to
			// the default folders under the home folder.
			Environment.SetEnvironmentVariable("PSPF_OUTLOOK_CONTACTS", _outlook);
			Environment.SetEnvironmentVariable("PSPF_ADDRESS_BOOK", _book);
			_window = Host(_panel);
		}

		public void Dispose()
		{
			_window.Close();
			Environment.SetEnvironmentVariable("PSPF_OUTLOOK_CONTACTS", null);
			Environment.SetEnvironmentVariable("PSPF_ADDRESS_BOOK", null);
		}

		/// <summary>
		/// N is written as given, so "Zeta;Zoe" becomes "N:Zeta;Zoe;;;". A null fn leaves out the
		/// FN line, and any extra lines must each end in CRLF.
		/// </summary>
		private static string Card(string n, string fn, string extra = "")
		{
			return "BEGIN:VCARD\r\nVERSION:3.0\r\nN:" + n + ";;;\r\n" + (fn == null ? "" : "FN:" + fn + "\r\n") + extra + "END:VCARD\r\n";
		}

		private string Book(string page) { return Path.Combine(_card, "PSPFeeder", "AddressBook", page); }

		private string Copy(bool demo)
		{
			// The copy button is checked only after the card path is set. The copy finishes after
			// the click returns, so the status label is polled before index.html is read.
			_panel.initiateAddressBookControl(demo);
			_panel.pspPath = _card;
			Assert.True(Get<Button>(_panel, "buttonCopy").Enabled);
			Click(_panel, "buttonCopy_Click");
			Label status = Get<Label>(_panel, "labelStatus");
			Assert.True(WaitFor(() => status.Text.StartsWith("Your contacts are on your PSP")));
			return File.ReadAllText(Book("index.html"));
		}

		[Fact]
		public void ContactsOfBothSourcesBecomeSortedPages()
		{
			File.WriteAllText(Path.Combine(_outlook, "a.vcf"),
				Card("Zeta;Zoe", "Zoe Zeta", "TEL;TYPE=work,voice:0200\r\nEMAIL;TYPE=internet:zoe@example.com\r\nURL:http://zoe.example/\r\nADR;TYPE=home:;;1 High St;Town;;AB1 2CD;UK\r\n") +
				Card("Brown;Bob", null, "TEL;TYPE=cell:0700\r\nNOTE:Met at the fair\r\n"));
			// Amy sits in a Friends subfolder of the address book, and her FN holds a colon. The
			// test expects her link and page name to be "Amy Able", without the colon.
			Write(Path.Combine(_book, "Friends", "c.vcf"), System.Text.Encoding.ASCII.GetBytes(Card("Able;Amy", "Amy: Able", "EMAIL;TYPE=internet:amy@example.com\r\n")));

			string index = Copy(false);
			// Bob has no FN, so his name comes from his given and family names. Amy before Bob
			// before Zoe shows that contacts from both sources are sorted together.
			int amy = index.IndexOf(">Amy Able</a>"), bob = index.IndexOf(">Bob Brown</a>"), zoe = index.IndexOf(">Zoe Zeta</a>");
			Assert.True(amy >= 0 && amy < bob && bob < zoe, index);
			Assert.Contains("href=\"Amy Able.html\"", index);

			string zoePage = File.ReadAllText(Book("Zoe Zeta.html"));
			Assert.Contains("0200", zoePage);
			Assert.Contains("zoe@example.com", zoePage);
			Assert.Contains("http://zoe.example/", zoePage);
			Assert.Contains("1 High St", zoePage);
			Assert.Contains("0700", File.ReadAllText(Book("Bob Brown.html")));
			Assert.Contains("Met at the fair", File.ReadAllText(Book("Bob Brown.html")));
			Assert.True(File.Exists(Path.Combine(_card, "PSPFeeder", "Graphics", "contactlarge.gif")));
			Assert.Contains("PSPFeeder Address Book", File.ReadAllText(Path.Combine(_card, "PSP", "SYSTEM", "BROWSER", "bookmarks.html")));
			// The maximum of 3 is one step per contact: two from the Outlook file plus one from
			// the address book.
			Assert.Equal(3, Get<ProgressBar>(_panel, "progressBarCopy").Maximum);
		}

		[Fact]
		public void DemoListsFiveContactsUnderTheBanner()
		{
			// Seven cards sit in one file, but the demo index and the page folder are each
			// expected to hold only five.
			File.WriteAllText(Path.Combine(_outlook, "many.vcf"), string.Concat(Enumerable.Range(1, 7).Select(i => Card("Person" + i, "Person " + i))));
			string index = Copy(true);
			Assert.Contains("PSP Feeder - Demo", index);
			// Splitting on the link prefix gives one more piece than there are links, so 6 pieces
			// mean 5 links.
			Assert.Equal(5, index.Split(new[] { "<a href=\"Person" }, StringSplitOptions.None).Length - 1);
			Assert.Equal(5, Directory.GetFiles(Path.Combine(_card, "PSPFeeder", "AddressBook"), "Person*.html").Length);
		}

		[Fact]
		public void NoSourceWritesAnEmptyIndex()
		{
			// With both sources unchecked, a card present in the Outlook folder must still give no
			// links.
			Get<CheckBox>(_panel, "checkBoxOutlook").Checked = false;
			Get<CheckBox>(_panel, "checkBoxWAB").Checked = false;
			File.WriteAllText(Path.Combine(_outlook, "a.vcf"), Card("Zeta;Zoe", "Zoe Zeta"));
			Assert.DoesNotContain("<a href", Copy(false));

			Get<CheckBox>(_panel, "checkBoxOutlook").Checked = true;
			// The Outlook folder named here does not exist, so GetAllContactDetails returns false.
			// The panel must still write an index, with no links.
			Environment.SetEnvironmentVariable("PSPF_OUTLOOK_CONTACTS", Path.Combine(_outlook, "none"));
			Assert.DoesNotContain("<a href", Copy(false));

			// After disconnecting, the copy button is expected to be disabled.
			_panel.pspDisconnect();
			Assert.False(Get<Button>(_panel, "buttonCopy").Enabled);
		}
	}
}
