// Stand-in for Outlook's contacts (was.outlook), which cannot be had here: the contacts are the
// vCard files (*.vcf) in the folder named by the environment variable PSPF_OUTLOOK_CONTACTS
// (default ~/Contacts/Outlook), read with the project's own vCard.ReadVCF. Without the folder
// Outlook holds no contacts.
using System;
using System.Collections;
using System.IO;
using was.standins;
using was.vcard;

namespace was.outlook
{
	public class OLContacts
	{
		/// <summary>Queues every card found; false when there is no contacts folder.</summary>
		public bool GetAllContactDetails(ref Queue contacts)
		{
			string folder = StandInData.Folder("PSPF_OUTLOOK_CONTACTS", "Contacts", "Outlook");
			if (!Directory.Exists(folder))
				return false;
			foreach (vCardContent card in StandInData.Cards(folder))
				contacts.Enqueue(card);
			return true;
		}

		/// <summary>Orders cards by the name shown for them: FN, else "given family".</summary>
		public class CContactNameComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return string.Compare(Name((vCardContent)x), Name((vCardContent)y), StringComparison.CurrentCultureIgnoreCase);
			}

			private static string Name(vCardContent c)
			{
				return c.FN != null ? c.FN : c.N.GivenName + " " + c.N.FamilyName;
			}
		}
	}
}
