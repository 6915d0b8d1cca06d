using System;
using System.IO;

namespace was.pspf.htmlgen
{
	public class CPSPBookmarks
	{
		public CPSPBookmarks()
		{
		}
			
		/// <summary>
		/// Always returns true. An old-format file is replaced, losing its entries, and an entry
		/// counts as present when its text and its address each appear anywhere in the file, even
		/// in different entries.
		/// </summary>
		public static bool AddBookmark(string text, string address, string bookmarksFile)
		{
			if (File.Exists(bookmarksFile))
			{				
				StreamReader sr = new StreamReader(bookmarksFile);
				string data = sr.ReadToEnd();
				sr.Close();

				// If the file contains any cr lf then it needs to be rewritten since it is
				// the old format which cannot be specifically edited. All new versions will
				// not contain any crlf anywhere in the file.
				if (data.Contains("\r\n"))
				{
					// The old file's entries are dropped; the new file holds only this entry.
					File.Delete(bookmarksFile);
					CreateNewBookmarksFile(text, address, bookmarksFile);
					return true;
				}
				
				// Simple checks to see if it is already there
				if (data.IndexOf(text) >= 0 && data.IndexOf(address) >= 0)
					return true;

				// We will insert after the first <p> tag
				string tagSearch = "<p>";

				// The extra 1 skips the "\n" that follows "<DL><p>", so the new entry lands at the
				// top of the list. With no "<p>" present, IndexOf gives -1 and the entry goes in
				// at offset 3.
				int marker = data.IndexOf(tagSearch) + tagSearch.Length + 1;
				
				// Dates are all 3000000000 because the date stuff is useless
				// I tried using real dates but it fouled things up, so it is futile to
				// try and have it use real dates
				string newEntry = CHTMLTemplates.HTMLSysbookmarksEntry.Replace(CHTMLTemplates.MARKERTitle, 
					text);
				newEntry = newEntry.Replace(CHTMLTemplates.MARKERUrl, address);
				newEntry = newEntry.Replace(CHTMLTemplates.MARKERAddDate, "3000000000");
				newEntry = newEntry.Replace(CHTMLTemplates.MARKERLastModified, "3000000000");
				newEntry = newEntry.Replace(CHTMLTemplates.MARKERLastVisit, "3000000000");

				// Every template line ends in "\n" only, so the file stays free of "\r\n" and is
				// not treated as old format next time.
				data = data.Insert(marker, newEntry);

				WriteSystemBookmarksFile(data, bookmarksFile);
			}

			// If we don't cannot find the file, we will create a new one with the entry
			else
			{
				CreateNewBookmarksFile(text, address, bookmarksFile);
			}

			return true;
		}

        /// <summary>
        /// Creates the new bookmarks file
        /// </summary>
		private static void CreateNewBookmarksFile(string text, string address, string bookmarksFile)
		{
			// The entry replaces the content marker, which sits between "<DL><p>\n" and
			// "</DL><p>\n".
			string data = CHTMLTemplates.flattenTemplate(CHTMLTemplates.HTMLBlankSystemBookmarks);
			string entry = CHTMLTemplates.HTMLSysbookmarksEntry;
			// Dates are all 3000000000 because the date stuff is useless
			// I tried using real dates but it fouled things up, so it is futile to
			// try and have it use real dates
			entry = entry.Replace(CHTMLTemplates.MARKERUrl, address);
			entry = entry.Replace(CHTMLTemplates.MARKERTitle, text);
			entry = entry.Replace(CHTMLTemplates.MARKERAddDate, "3000000000");
			entry = entry.Replace(CHTMLTemplates.MARKERLastModified, "3000000000");
			entry = entry.Replace(CHTMLTemplates.MARKERLastVisit, "3000000000");

			data = data.Replace(CHTMLTemplates.MARKERContent, entry);

			WriteSystemBookmarksFile(data, bookmarksFile);
		}


        /// <summary>
        /// Writes the file
        /// </summary>
		private static void WriteSystemBookmarksFile(string html, string bookmarkFile)
		{
			// Make sure the path exists before attempting to write
			string path = bookmarkFile.Substring(0, bookmarkFile.LastIndexOf("\\"));
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
			StreamWriter sw = new StreamWriter(bookmarkFile);
			sw.Write(html);
			sw.Close();
		}


	}
}
