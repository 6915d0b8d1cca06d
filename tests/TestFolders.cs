using System;
using System.IO;

namespace PSPFeeder.Tests
{
	/// <summary>
	/// A new empty folder under the temp folder for each call.
	/// </summary>
	public static class TestFolders
	{
		public static string Make()
		{
			string dir = Path.Combine(Path.GetTempPath(), "pspf-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
