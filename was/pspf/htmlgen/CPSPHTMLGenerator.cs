/*
 * Builds one HTML page by flattening the standard template, filling its title, content and
 * heading-colour markers from fields set beforehand, and writing the result to the constructor's
 * path. The graphics path both prefixes every image source in the output and names the folder that
 * addGraphic saves images into, so image names passed there should match the content's img
 * sources.
 */
using System;
using System.IO;
using System.Drawing;

namespace was.pspf.htmlgen
{
	public class CPSPHTMLGenerator
	{
		private string _pageTitle;
		
		private Color _headingColor = Color.Red;

		private string _content = "";

		private string _filePath;

		private string _graphicsPath = "";

		public string pageTitle
		{
			set
			{
				_pageTitle = value;
			}
		}

		public Color headingColor
		{
			set
			{
				_headingColor = value;
			}
		}



		public CPSPHTMLGenerator(string path)
		{
			_filePath = path;
		}

		public string Content
		{
			set
			{
				_content = value;
			}
		}


		public bool writeFile()
		{
			string temp = CHTMLTemplates.flattenTemplate(CHTMLTemplates.standard);
			temp = temp.Replace(CHTMLTemplates.MARKERTitle, _pageTitle);
			temp = temp.Replace(CHTMLTemplates.MARKERContent, _content);
			temp = temp.Replace(CHTMLTemplates.MARKERTitleColor, colorToHTMLColor(_headingColor));
			// Every img src in the page, including ones inside the content, gets the graphics path
			// and a backslash prepended, so graphicsPath "gfx" turns src="a.png" into
			// src="gfx\a.png".
			temp = temp.Replace("<img src=\"", "<img src=\"" + _graphicsPath + "\\");

			// Make sure the path exists before attempting to write
			string path = _filePath.Substring(0, _filePath.LastIndexOf("\\"));
			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
			StreamWriter sw = File.CreateText(_filePath);
			sw.WriteLine(temp);
			sw.Close();
			return true;
		}
		

		private string colorToHTMLColor(Color col)
		{
			int nColor = col.ToArgb();
			// Masking drops the alpha byte and keeps RGB, so Color.Red (ARGB FFFF0000) becomes
			// "#FF0000".
			int fRed = nColor & 0xFF0000;
			int fGreen = nColor & 0xFF00;
			int fBlue = nColor & 0xFF;
			int fColor = fRed | fGreen | fBlue;
			string retColor = "#" + fColor.ToString("X6");
			return retColor;
		}

		public string graphicsPath
		{
			set
			{
				_graphicsPath = value;
			}
		}

		public void addGraphic(Image graphic, string name)
		{
			// Make sure the destination path exists
			if (!Directory.Exists(_graphicsPath))
				Directory.CreateDirectory(_graphicsPath);
			// Backslashes become the platform separator.
			graphic.Save((_graphicsPath + "\\" + name).Replace('\\', Path.DirectorySeparatorChar));
		}
	}
}
