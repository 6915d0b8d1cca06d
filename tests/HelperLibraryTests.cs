/*
 * Tests the helper library directly, without any panel: vCard reading and writing, PSP browser
 * bookmark files, HTML page output with graphics, the registry value store, size and time
 * formatting, and file name cleaning. Each test builds its own input, mostly files under a
 * directory from TestFolders.Make. It then calls the helpers and checks the text or files they
 * produce.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using was.customcontrols;
using was.pspf.htmlgen;
using was.pspf.registry;
using was.utilities;
using was.vcard;
using Xunit;

namespace PSPFeeder.Tests
{
	public class HelperLibraryTests
	{
		[Fact]
		public void VcfIsReadAndWrittenBack()
		{
			string dir = TestFolders.Make();
			string vcf = Path.Combine(dir, "two.vcf");
			// Two cards in one file. The first has typed TEL, EMAIL and ADR entries, a two-part
			// ORG and a REV stamp. The second has a comma-separated NICKNAME, so one read covers
			// both kinds of splitting.
			File.WriteAllText(vcf, "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Smith;Jan;;;\r\nFN:Jan Smith\r\nTEL;TYPE=home,voice:0123 456\r\nEMAIL;TYPE=internet:jan@example.com\r\nADR;TYPE=work:;;1 High St;Town;;AB1 2CD;UK\r\nORG:Acme;Sales\r\nREV:19951031T222710Z\r\nEND:VCARD\r\n" +
				"BEGIN:VCARD\r\nVERSION:3.0\r\nN:Jones;Ann;;;\r\nFN:Ann Jones\r\nNICKNAME:Norrie,Nono\r\nTEL;TYPE=cell:0789\r\nEMAIL;TYPE=internet:ann@example.com\r\nEND:VCARD\r\n");

			// ReadVCF returns the cards in file order as a Queue, so the first Dequeue yields the
			// first card.
			Queue cards = vCard.ReadVCF(vcf);
			Assert.Equal(2, cards.Count);
			vCardContent jan = (vCardContent)cards.Dequeue();
			Assert.Equal("1 High St", ((ADR_Definition)jan.ADR[0]).StreetAddress);
			Assert.Equal(LOCATION.work, ((ADR_Definition)jan.ADR[0]).LocationType);
			// NICKNAME is split on commas into an array.
			Assert.Equal(new[] { "Norrie", "Nono" }, ((vCardContent)cards.Dequeue()).NICKNAME);

			string back = Path.Combine(dir, "back.vcf");
			// WriteVCF returns true on success. The written card is then parsed again, so each
			// field checked below tests writer and reader together.
			Assert.True(vCard.WriteVCF(back, jan));
			vCardContent again = (vCardContent)vCard.ReadVCF(back).Dequeue();
			Assert.Equal("Smith", again.N.FamilyName);
			Assert.Equal("Jan", again.N.GivenName);
			TEL_Definition tel = (TEL_Definition)again.TEL[0];
			Assert.Equal("0123 456", tel.TelephoneNumber);
			// TYPE=home,voice comes back as LOCATION.home after the round trip, even though the
			// source type list also named voice.
			Assert.Equal(LOCATION.home, tel.LocationType);
			Assert.Equal("jan@example.com", ((EMAIL_Definition)again.EMAIL[0]).EmailAddress);
			// ORG is split on semicolons, so Acme;Sales becomes two elements.
			Assert.Equal(new[] { "Acme", "Sales" }, again.ORG);
			// The REV stamp ends in Z, so it is UTC. The result goes through ToUniversalTime, so a
			// value returned in local time still compares equal.
			Assert.Equal(new DateTime(1995, 10, 31, 22, 27, 10, DateTimeKind.Utc), vCard.GetCardRevisionDate(again).ToUniversalTime());
		}

		[Fact]
		public void BookmarksFileIsCreatedThenExtended()
		{
			// Nothing in this test creates the PSP\SYSTEM\BROWSER folders. The file read below
			// therefore depends on AddBookmark creating the file along that path.
			string file = TestFolders.Make() + @"\PSP\SYSTEM\BROWSER\bookmarks.html";
			CPSPBookmarks.AddBookmark("First", "http://first.example/", file);
			CPSPBookmarks.AddBookmark("Second", "http://second.example/", file);
			// Adding First a second time must not add another entry. The IndexOf/LastIndexOf check
			// below passes only when the anchor text occurs once.
			CPSPBookmarks.AddBookmark("First", "http://first.example/", file);

			string data = File.ReadAllText(file);
			Assert.Contains(">First</A>", data);
			Assert.Contains(">Second</A>", data);
			Assert.Equal(data.IndexOf(">First</A>"), data.LastIndexOf(">First</A>"));
		}

		[Fact]
		public void HtmlPageIsWrittenWithItsGraphic()
		{
			string dir = TestFolders.Make();
			CPSPHTMLGenerator pg = new CPSPHTMLGenerator(dir + @"\pages\index.html");
			pg.pageTitle = "Address Book";
			pg.Content = "<img src=\"contact.gif\">Hello";
			// graphicsPath points at a real folder while addGraphic runs, so contact.gif is
			// written there. It is then switched to a relative path, which the written page uses
			// in its img src.
			pg.graphicsPath = dir + @"\graphics";
			pg.addGraphic(new Bitmap(4, 4), "contact.gif");
			pg.graphicsPath = "../graphics";
			pg.headingColor = Color.Green;
			Assert.True(pg.writeFile());

			string page = File.ReadAllText(Path.Combine(dir, "pages", "index.html"));
			Assert.Contains("Address Book", page);
			// The src is rebuilt as graphicsPath, a backslash, then the file name, so contact.gif
			// becomes ../graphics\contact.gif.
			Assert.Contains("<img src=\"../graphics\\contact.gif\">Hello", page);
			// Color.Green is RGB 0,128,0, written as #008000 in the heading's bgcolor.
			Assert.Contains("bgcolor=\"#008000\"", page);
			Assert.True(File.Exists(Path.Combine(dir, "graphics", "contact.gif")));
		}

		[Fact]
		public void RegistryValueRoundTrips()
		{
			CRegEntry.setKeyValue("test_value", "42");
			Assert.Equal("42", CRegEntry.readKeyValue("test_value"));
			// A name that was never set reads back as null, not as an empty string.
			Assert.Null(CRegEntry.readKeyValue("never_written"));
		}

		[Fact]
		public void SizesAndTimesReadAsShown()
		{
			Assert.Equal("512 bytes", Utilities.formatFileSize(512));
			// 3355443 / 1048576 is about 3.19999, shown as 3.2 MB with one decimal. 1073741824 is
			// exactly 1024 cubed and shows as 1 GB with no decimal.
			Assert.Equal("3.2 MB", Utilities.formatFileSize(3355443));
			Assert.Equal("1 GB", Utilities.formatFileSize(1073741824));

			CmovableProgressbar bar = new CmovableProgressbar();
			// The argument is milliseconds cut down to whole seconds. 125900 is 125.9 s, shown as
			// 2:05 rather than 2:06, and 9999 shows as 0:09. Zero gives an empty string.
			Assert.Equal("2:05", bar.ConvertToTime(125900));
			Assert.Equal("0:09", bar.ConvertToTime(9999));
			Assert.Equal("", bar.ConvertToTime(0));
		}

		[Fact]
		public void IllegalCharactersLeaveFileNames()
		{
			string name = "A/B: \"C\"?";
			// The slash, colon, both quotes and the question mark are removed while the space
			// survives, so A/B: "C"? becomes AB C.
			Utilities.RemoveIllegalChars(ref name);
			Assert.Equal("AB C", name);
		}
	}
}
