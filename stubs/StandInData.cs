// Shared by the data stand-ins (stubs/iTunesLib.cs, Outlook.cs, WindowsAddressBook.cs), not a stand-in
// itself: the folder that each reads its data from, and the contacts of the vCard files in a folder.
using System;
using System.Collections;
using System.IO;
using was.vcard;

namespace was.standins
{
	internal static class StandInData
	{
		/// <summary>The folder that the environment variable names, else ~/parent/name.</summary>
		public static string Folder(string variable, string parent, string name)
		{
			string folder = Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), parent, name);
			return folder;
		}

		/// <summary>Every card of the folder's *.vcf files, in file name order.</summary>
		public static ArrayList Cards(string folder)
		{
			ArrayList cards = new ArrayList();
			string[] files = Directory.GetFiles(folder, "*.vcf");
			Array.Sort(files);
			foreach (string file in files)
				cards.AddRange(vCard.ReadVCF(file));
			return cards;
		}
	}
}
