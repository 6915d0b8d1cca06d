using System;

namespace was.pspf.htmlgen
{
	public class CHTMLTemplates
	{

		public static string MARKERContent =	"<!--{CONTENT}-->";
		public static string MARKERTitle =		"<!--{TITLE}-->";
		public static string MARKERUrl =		"<!--{URL}-->";
		public static string MARKERAddDate =	"<!--{ADD_DATE}-->";
		public static string MARKERLastVisit =	"<!--{LAST_VISIT}-->";
		public static string MARKERLastModified = "<!--{LAST_MODIFIED}-->";
		public static string MARKERTitleColor = "<!--{TITLE_COLOR}-->";


		public CHTMLTemplates()
		{
		}


        /// <summary>
        /// Flattens a string array to a pure string
        /// </summary>
		public static string flattenTemplate(string[] temp)
		{
			string ret = "";
			foreach (string x in temp)
			{
				ret += x;
			}
			return ret;
		}


#region "HTML Templates"

		// This is the standard HTML template.
		public static string[] standard = new string[] {
			"<html>",
			"<head>",
			"<style type=\"text/css\">",
			"<!--",
			".style1 {color: #FFFFFF;font-weight:bold}",
			"a {font-size:11pt}",
			"-->",
			"</style>",
			"</head>",
			"<body>",
			"<table width=\"100%\" border=\"0\"",
			"cellpadding=\"3\"",
			"cellspacing=\"0\"",
			"bordercolor=\"#333333\"",
			"bgcolor=\"" + MARKERTitleColor + "\">",
			"<tr>",
			"<td><span class=\"style1\">" + MARKERTitle + "</span></td>",
			"</tr>",
			"</table><br>",
			MARKERContent,
			"</body>",
			"</html>"
		};







            // This is the HTML for a blank System Bookmark file.
		public static string[] HTMLBlankSystemBookmarks = new string[] {
			"<!--Ver.01-->\n",
			"<!DOCTYPE Bookmark-file-1>\n",
			"<!-- This is an automatically generated file.\n",
			"    It will be read and overwritten.\n",
			"    Do Not Edit! -->\n",
			"<META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=UTF-8\">\n",
			"<TITLE>Bookmarks</TITLE>\n",
			"<H1>Bookmarks</H1>\n",
			"<DL><p>\n",
			MARKERContent,
			"</DL><p>\n"
		};



		
		// This is the HTML for a standard System Bookmark entry.
		public static string HTMLSysbookmarksEntry = 
			"<DT><A HREF=\"" + MARKERUrl + "\" ADD_DATE=\"" + MARKERAddDate +
			"\" LAST_VISIT=\"" + MARKERLastVisit +
			"\" LAST_MODIFIED=\"" + MARKERLastModified +
			"\" LAST_CHARSET=\"UTF-8\">" + MARKERTitle +  "</A>\n";


#endregion


	}
}
