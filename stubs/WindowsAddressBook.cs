// Stand-in for the Windows Address Book (was.wabhandler), which cannot be had here: the address book
// is the folder named by the environment variable PSPF_ADDRESS_BOOK (default ~/Contacts/AddressBook);
// its subfolders are the book's folders and each vCard file (*.vcf) in them holds contacts, read with
// the project's own vCard.ReadVCF. Without the folder the book is empty.
using System;
using System.Collections;
using System.IO;
using was.standins;
using was.vcard;

namespace was.wabhandler
{
	public class WABObject
	{
		public string DisplayName;
	}

	public class Folder : WABObject
	{
		public ArrayList Items = new ArrayList();
	}

	public class Group : WABObject
	{
		public ArrayList Items = new ArrayList();
	}

	public class Contact : WABObject
	{
		public string Surname, FirstName, NickName, CompanyName, Notes, PersonalHomePage;
		public string HomePhone, BusinessPhone, HomeFax, BusinessFax;
		public string HomeAddressStreet, HomeAddressCity, HomeAddressStateOrProvince, HomeAddressPostalCode, HomeAddressCountry;
		public string BusinessAddressStreet, BusinessAddressCity, BusinessAddressStateOrProvince, BusinessAddressPostalCode, BusinessAddressCountry;
		public ArrayList EmailAddresses = new ArrayList();

		internal Contact(vCardContent c)
		{
			DisplayName = c.FN;
			Surname = c.N.FamilyName;
			FirstName = c.N.GivenName;
			NickName = c.NICKNAME != null && c.NICKNAME.Length > 0 ? (string)c.NICKNAME.GetValue(0) : null;
			CompanyName = c.ORG != null && c.ORG.Length > 0 ? (string)c.ORG.GetValue(0) : null;
			Notes = c.NOTE;
			PersonalHomePage = c.URL;
			if (c.EMAIL != null)
				foreach (EMAIL_Definition e in c.EMAIL)
					EmailAddresses.Add(e.EmailAddress);
			if (c.TEL != null)
				foreach (TEL_Definition t in c.TEL)
				{
					bool work = t.LocationType == LOCATION.work;
					if (t.IsFax) { if (work) BusinessFax = t.TelephoneNumber; else HomeFax = t.TelephoneNumber; }
					else if (work) BusinessPhone = t.TelephoneNumber;
					else HomePhone = t.TelephoneNumber;
				}
			if (c.ADR != null)
				foreach (ADR_Definition a in c.ADR)
				{
					if (a.LocationType == LOCATION.work)
					{
						BusinessAddressStreet = a.StreetAddress; BusinessAddressCity = a.Locality; BusinessAddressStateOrProvince = a.Region;
						BusinessAddressPostalCode = a.PostCode; BusinessAddressCountry = a.Country;
					}
					else
					{
						HomeAddressStreet = a.StreetAddress; HomeAddressCity = a.Locality; HomeAddressStateOrProvince = a.Region;
						HomeAddressPostalCode = a.PostCode; HomeAddressCountry = a.Country;
					}
				}
		}
	}

	public class AddressBook
	{
		/// <summary>The book's top folder: its contacts and subfolders.</summary>
		public ArrayList Items = new ArrayList();

		public AddressBook()
		{
			string root = StandInData.Folder("PSPF_ADDRESS_BOOK", "Contacts", "AddressBook");
			if (Directory.Exists(root))
				Read(root, Items);
		}

		private static void Read(string dir, ArrayList items)
		{
			foreach (vCardContent card in StandInData.Cards(dir))
				items.Add(new Contact(card));
			string[] dirs = Directory.GetDirectories(dir);
			Array.Sort(dirs);
			foreach (string sub in dirs)
			{
				Folder f = new Folder();
				f.DisplayName = Path.GetFileName(sub);
				Read(sub, f.Items);
				items.Add(f);
			}
		}
	}
}
