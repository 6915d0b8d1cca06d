/*
 * Builds a set of HTML address-book pages under a root folder from contacts read from OLContacts,
 * from the AddressBook tree, or both. addContactsToPSP is the single entry point. It clears the
 * output folder and gathers every source into one vCardContent list, with ReadWABRecursive
 * flattening AddressBook entries and convertWABContactTovCardContent converting them. It then
 * sorts the list by name, writes an index page of links, adds a bookmark, and writes one detail
 * page per contact through generateHTMLContentForDetail. Progress is reported through
 * OnContactAdded during both passes, and OnAllContactsAdded fires at the end.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;

using was.outlook; // added for OutlookContacts class.
using was.wabhandler;  // added for address book management
using was.vcard; // added for vcard data structures
using was.pspf.htmlgen; // added for address book contact index.

namespace was.pspf.addressbook {
	public class PSPFContactCopy
	{
		/// <summary>
		/// Root folder that every output path is appended to as a backslash-separated subpath.
		/// </summary>
		private string _pspPath;
		/// <summary>
		/// Select which sources addContactsToPSP reads; with both false the index is written with
		/// no contact links and no detail pages are created.
		/// </summary>
		private bool _copyWAB, _copyOutlook;
		/// <summary>
		/// Public and mutable; both loops of addContactsToPSP read it at call time when _isDemo is
		/// true.
		/// </summary>
		public static int CONTACTS_DEMO_COPY_LIMIT = 5;
		private bool _isDemo = false;
		/// <summary>
		/// Count of all gathered contacts, set before the index pass and reported as the progress
		/// total; the demo limit does not reduce it.
		/// </summary>
		private int _totalContactsCount = 0;
        


		public event System.EventHandler OnAllContactsAdded;

		/// <summary>
		/// Progress payload: currentContact is 1-based, and phaseDescription names which pass,
		/// index or detail pages, is running.
		/// </summary>
		public struct ContactAddedEventArgs
		{
			public int currentContact;
			public int totalContactCount;
			public string phaseDescription;
		}

		public delegate void ContactAddedEventHandler(object sender,ContactAddedEventArgs	caea);
		public event ContactAddedEventHandler OnContactAdded;
        
		/// <summary>
		/// Write-only; it must be set before addContactsToPSP runs to take effect.
		/// </summary>
		public bool IsDemo
		{
			set 
			{
				_isDemo = value;
			}
		}

		public PSPFContactCopy(string pspPath,bool wab,bool outlook)
		{
            _pspPath = pspPath;
			_copyWAB = wab;
            _copyOutlook = outlook;
		}

		public void addContactsToPSP()
		{
			// Deleting the old AddressBook folder first keeps pages of contacts no longer present
			// from lingering; any failure is swallowed and generation goes on over whatever is
			// left.
			try
            {
                // Remove AdressBook folder if exists..
                if (Directory.Exists(_pspPath +  @"\PSPFeeder\AddressBook"))
                {
                    Directory.Delete(_pspPath +  @"\PSPFeeder\AddressBook", true);
                }
            }
			catch (Exception)
			{}
			
            // Index HTML accumulates here; it starts empty, or with a banner table in demo mode,
            // and one link line per contact is appended.
            string indexPage = "";
			if (_isDemo)
			{
				indexPage  = "<table border=0 width=\"100%\" ><tr><td>";
				indexPage += "<font size=14px><b>PSP Feeder - Demo</b></font><br>Only five contacts available.<br><BR>";
				indexPage += "</td><td valign=center>";
				indexPage += "<a href=\"http://www.product.example\">www.product.example</a>";
				indexPage += "</td></tr></table>";
			}

			CPSPHTMLGenerator	pg = new CPSPHTMLGenerator(_pspPath + @"\PSPFeeder\AddressBook\index.html");
			pg.pageTitle = "Address Book";
			pg.headingColor = Color.Green;
			// graphicsPath points at the absolute Graphics folder while the two images are added,
			// and is switched to the relative ../graphics before writeFile.
			pg.graphicsPath = _pspPath + @"\PSPFeeder\Graphics\";
			// The Bitmap(Type, string) constructor loads these images as embedded resources from
			// PSPFAddressBook's assembly; they are disposed once addGraphic has been called.
			Bitmap contact = new Bitmap(typeof(PSPFAddressBook),"contact.gif");
			Bitmap contactlarge = new Bitmap(typeof(PSPFAddressBook),"contactlarge.gif");
			pg.addGraphic(contact,"contact.gif");
			pg.addGraphic(contactlarge,"contactlarge.gif");
			contact.Dispose();
			contactlarge.Dispose();
			pg.graphicsPath = @"../graphics";


			OLContacts olContacts;
		    Queue contactDetailQueue = new Queue();

		    ArrayList WABContactCollection = new ArrayList();
			ArrayList contactCollection = new ArrayList();
			if (_copyOutlook)
			{
				olContacts = new OLContacts();
				// Cards are copied only when GetAllContactDetails returns true; the queue is
				// filled through the ref argument.
				if (olContacts.GetAllContactDetails(ref contactDetailQueue))
				{
					foreach (vCardContent card in contactDetailQueue)
					{				
						contactCollection.Add(card);
					}
				}
			}
			if (_copyWAB)
			{
				AddressBook ab = new AddressBook();
				// Each top-level item is flattened into WABContactCollection before any
				// conversion, so AddressBook contacts land after the OLContacts ones until the
				// sort.
				foreach (WABObject wo in ab.Items )
				{
					ReadWABRecursive(wo,ref WABContactCollection);
				}
				foreach (Contact ct in WABContactCollection)
				{
					contactCollection.Add(convertWABContactTovCardContent(ct));
				}
			}

			_totalContactsCount = contactCollection.Count;

			// use comparer to sort
			contactCollection.Sort( new OLContacts.CContactNameComparer() );

			// Sorting once with CContactNameComparer keeps index links and detail pages in the
			// same order, so in demo mode both passes stop on the same first contacts.
			string cn;
			int currentCount = 1;
			// add index page first.
            foreach (vCardContent card in contactCollection)
			{
				if (OnContactAdded != null)
				{
					ContactAddedEventArgs caea = new ContactAddedEventArgs();
					caea.currentContact = currentCount;
					caea.totalContactCount = _totalContactsCount;
					caea.phaseDescription = "Generating index page.";
					OnContactAdded(this, caea);
				}
                                 
				// The display name falls back to given plus family name; GivenName Ann and
				// FamilyName Lee give Ann Lee, and with both null the result is a single space.
				if (card.FN != null)
				{
					cn = card.FN;
				}
				else 
				{
					cn = card.N.GivenName + " " + card.N.FamilyName;
				}
				// The cleaned name is the link target here and the page file name in the second
				// pass; both passes build it by the same steps so that links match files.
				utilities.Utilities.RemoveIllegalChars(ref cn);
				indexPage += "<img src=\"contact.gif\">&nbsp;<a href=\"" + cn + ".html\">" + cn + "</a><br>";

				// With the limit at 5, currentCount reaches 5 on the fifth card, so exactly five
				// links are written when at least five contacts exist.
				if (_isDemo && currentCount == CONTACTS_DEMO_COPY_LIMIT)
				{
					break;
				}
 				currentCount++;
			}
			// index.html is written before any detail page; the pg variable is then reassigned to
			// a new generator for each contact page.
			pg.Content = indexPage;
			pg.writeFile();

			// Add PSPF index to bookmarks
			CPSPBookmarks.AddBookmark(
				"PSPFeeder Address Book", 
				"file://ms0:/PSPFeeder/AddressBook/index.html",
				_pspPath +  @"\PSP\SYSTEM\BROWSER\bookmarks.html" );

			// The second pass restarts the counter at 1; in demo mode the reported total is the
			// limit rather than _totalContactsCount, so progress runs from 1 to 5.
			currentCount = 1;
			foreach (vCardContent card in contactCollection)
			{
				if (OnContactAdded != null)
				{
					ContactAddedEventArgs caea = new ContactAddedEventArgs();
					if (_isDemo)
					{
						caea.totalContactCount = CONTACTS_DEMO_COPY_LIMIT;
					}
					else
					{
						caea.totalContactCount = _totalContactsCount;
					}
					caea.currentContact = currentCount;
					if (caea.currentContact > caea.totalContactCount)
					{
						caea.currentContact = caea.totalContactCount;
					}
					caea.phaseDescription = "Generating contact pages.";
					OnContactAdded(this, caea);
				}

				if (card.FN != null)
				{
					cn = card.FN;
				}
				else 
				{
					cn = card.N.GivenName + " " + card.N.FamilyName;
				}
				utilities.Utilities.RemoveIllegalChars(ref cn);
				pg = new CPSPHTMLGenerator(_pspPath + @"\PSPFeeder\AddressBook\" + cn + ".html");
				pg.pageTitle = "Address Book";
				pg.headingColor = Color.Green;
				pg.graphicsPath = "../graphics";
                
				pg.Content = this.generateHTMLContentForDetail(card);
				pg.writeFile();



				// This check uses >= where the index pass uses ==; since currentCount starts at 1
				// and rises by one, both passes stop after the fifth contact.
				if (_isDemo && currentCount >= CONTACTS_DEMO_COPY_LIMIT)
				{
					break;
				}
				currentCount++;
			}
			// Raised only after all pages and the bookmark are written, and not when an exception
			// escapes earlier.
			if (OnAllContactsAdded != null)
			{
				OnAllContactsAdded(this,new EventArgs());
			}
		}


		/// <summary>
		/// Maps one AddressBook Contact onto a vCardContent: display name to FN, surname and first
		/// name to N, the e-mail list, notes, one-element ORG and NICKNAME arrays, up to four TEL
		/// entries, up to two ADR entries, and the home page as URL.
		/// </summary>
		private vCardContent convertWABContactTovCardContent(Contact wabc)
		{
			vCardContent	_vc;
			
			_vc = new vCardContent();
			_vc.FN = wabc.DisplayName;
			_vc.N.FamilyName = wabc.Surname;
            _vc.N.GivenName = wabc.FirstName;
			_vc.EMAIL = new System.Collections.ArrayList();
			foreach (string email in wabc.EmailAddresses)
			{
				EMAIL_Definition _email = new EMAIL_Definition();
				_email.EmailAddress = email;
				// IndexOf compares with EMAIL_Definition's Equals, so an address is skipped only
				// when that comparison finds a match already in the list.
				if (_vc.EMAIL.IndexOf(_email) < 0)
				{
					_vc.EMAIL.Add(_email); 
				}
			}
			_vc.NOTE = wabc.Notes;
			_vc.ORG = Array.CreateInstance(typeof( System.String ),1);
			_vc.ORG.SetValue(wabc.CompanyName,0);
			_vc.NICKNAME = Array.CreateInstance(typeof(System.String),1);
			_vc.NICKNAME.SetValue(wabc.NickName,0);
			
			// telephone numbers
			_vc.TEL  = new ArrayList();
            // Each phone field becomes a TEL entry only when non-null; voice numbers set IsVoice,
            // faxes set IsFax, and LocationType records home or work.
            if (wabc.HomePhone != null)
			{
				TEL_Definition _tel = new TEL_Definition();
					                
				_tel.LocationType = LOCATION.home;
				_tel.TelephoneNumber = wabc.HomePhone;
				_tel.IsVoice = true;
				_vc.TEL.Add(_tel);
			}
			if (wabc.BusinessPhone != null)
			{
				TEL_Definition _tel = new TEL_Definition();
					                
				_tel.LocationType = LOCATION.work;
				_tel.TelephoneNumber = wabc.BusinessPhone;
				_tel.IsVoice = true;
				_vc.TEL.Add(_tel);
			}
			if (wabc.HomeFax != null)
			{
				TEL_Definition _tel = new TEL_Definition();
					                
				_tel.LocationType = LOCATION.home;
				_tel.TelephoneNumber = wabc.HomeFax;
				_tel.IsFax = true;
				_vc.TEL.Add(_tel);
			}
			if (wabc.BusinessFax != null)
			{
				TEL_Definition _tel = new TEL_Definition();
					                
				_tel.LocationType = LOCATION.work;
				_tel.TelephoneNumber = wabc.BusinessFax;
				_tel.IsFax = true;
				_vc.TEL.Add(_tel);
			}

			// Address Information
			_vc.ADR  = new ArrayList();
			// An address is emitted only when its street is non-null; the city goes into
			// ExtendedAddress, which generateHTMLContentForDetail prints first, and Locality is
			// left unset.
			if (wabc.HomeAddressStreet != null)
			{
				ADR_Definition _adr = new ADR_Definition();

				_adr.StreetAddress = wabc.HomeAddressStreet;
				_adr.Country = wabc.HomeAddressCountry;
				_adr.Region = wabc.HomeAddressStateOrProvince;
				_adr.PostCode = wabc.HomeAddressPostalCode;
				_adr.LocationType = LOCATION.home;
				_adr.ExtendedAddress = wabc.HomeAddressCity;

				_vc.ADR.Add(_adr);
			}
			if (wabc.BusinessAddressStreet != null)
			{
				ADR_Definition _adr = new ADR_Definition();
				
				_adr.StreetAddress = wabc.BusinessAddressStreet;
				_adr.Country = wabc.BusinessAddressCountry;
				_adr.Region = wabc.BusinessAddressStateOrProvince;
				_adr.PostCode = wabc.BusinessAddressPostalCode;
				_adr.ExtendedAddress = wabc.BusinessAddressCity;
				_adr.LocationType = LOCATION.work;
				
				_vc.ADR.Add(_adr);
			}

			_vc.URL = wabc.PersonalHomePage;

			return _vc;
		}

		/// <summary>
		/// Walks the tree depth-first, appending each Contact and descending into each Folder or
		/// Group. The three type checks are independent, and a Contact is appended every time it is
		/// reached. A console line is written for each item.
		/// </summary>
		private void ReadWABRecursive(WABObject item, ref ArrayList contactCollection)
		{
			if (item is Contact) 
			{
				Contact c = (Contact)item; 
				Console.WriteLine("Contact: {0}, # Emails: {1}", c.DisplayName, c.EmailAddresses.Count); 
				contactCollection.Add(c);
                
			}

			if (item is Folder)
			{
				Folder f = (Folder)item; Console.WriteLine("Folder: {0}", item.DisplayName); 
				Console.WriteLine("-------------"); 
				foreach (WABObject nwo in f.Items) 
				{ 
					ReadWABRecursive(nwo, ref contactCollection); 
				}
			}
			if (item is Group)
			{
				Group g = (Group)item; Console.WriteLine("Group: {0}, # Contacts: {1}", g.DisplayName, g.Items.Count); 
				Console.WriteLine("-------------"); 
				foreach (WABObject nwo in g.Items) 
				{ 
					ReadWABRecursive(nwo, ref contactCollection);
				}
			}
		}





		/// <summary>
		/// Builds the detail-page body as an HTML fragment. A header table holds the large icon,
		/// name, title and organisations, followed by Telephone, E-Mail, Web, address, categories
		/// and note sections, each emitted only when its data is non-empty.
		/// </summary>
		private string generateHTMLContentForDetail( vCardContent sc )
		{
			string _output = "";
			_output += "<table><tr><td valign=\"top\"><img src=\"contactlarge.gif\"><td><td valign=\"middle\"><b>";
			if (sc.FN != null)
			{
				_output += sc.FN;
			}
			else
			{
				_output += sc.N.GivenName + " " + sc.N.FamilyName;
			}
			_output += "</b><br>";

			// title, organisation data
			if (sc.TITLE != null && sc.TITLE != "")
			{
				_output += sc.TITLE + "<br>";
			}
			if (sc.ORG != null)
			{
				// ORG is an Array enumerated as strings; an element that cannot be cast ends the
				// loop, and the catch keeps the lines already added.
				try 
				{
					foreach(string org in sc.ORG)
					{
						if (org != "")
						{	
							_output += org + "<br>";
						}
					}
				}
				catch (Exception)
				{}
			}

			_output += "</td></tr></table><br>";

			if (sc.TEL != null && sc.TEL.Count != 0 )
			{
                _output += "<B>Telephone</B><BR>";
				foreach (TEL_Definition tel in sc.TEL) 
				{
					_output += "&nbsp;&nbsp;";
					// A line reads location then kind: a home fax gives "home fax: " before the
					// number, while a voice number with no other flag gives "home : ".
					if (tel.LocationType != LOCATION.none)
					{
                        _output += tel.LocationType.ToString() + " ";
					}
					// Only the first matching flag is printed, checked in the order mobile, fax,
					// pager, modem.
					if (tel.IsCell)
					{
                        _output += "mobile: ";
					}
					else if (tel.IsFax)
					{
						_output += "fax: ";
					}
					else if (tel.IsPager)
					{
						_output += "pager: ";
					}
					else if (tel.IsModem)
					{
						_output += "modem: ";
					}
					else
					{
						_output += ": ";
					}
					if (tel.TelephoneNumber != null)
					{
						_output += tel.TelephoneNumber + "<br>";
					}
				}
				_output += "<br>";
			}

			if (sc.EMAIL != null && sc.EMAIL.Count != 0 )
			{
                _output += "<B>E-Mail</B><BR>";
				foreach (EMAIL_Definition em in sc.EMAIL) 
				{
					_output += "&nbsp;&nbsp;" + em.EmailAddress + "<br>";
				}
                _output += "<br>";
			}
			if (sc.URL != null && sc.URL != "")
			{
				_output += "<b>Web</b><br>";
				_output += "&nbsp;&nbsp;" + sc.URL + "<br>";
				_output += "<br>";
			}
			if (sc.ADR != null && sc.ADR.Count != 0 )
			{
				foreach (ADR_Definition addr in sc.ADR) 
				{
					// The heading uses the upper-cased location name, so LOCATION.work gives "WORK
					// Address".
					_output += "<B>" + addr.LocationType.ToString().ToUpper() + " Address</B><br>";
					if (addr.ExtendedAddress != null && addr.ExtendedAddress != "")
					{
						_output += "&nbsp;&nbsp;" + addr.ExtendedAddress + "<br>";
					}
					if (addr.POBox != null && addr.POBox != "")
					{
						_output += "&nbsp;&nbsp;" + addr.POBox + "<br>";
					}
					if (addr.StreetAddress != null && addr.StreetAddress != "")
					{
						// Line breaks and commas in the street both start new indented lines, so
						// "12 Main St, Apt 4" prints as two lines, the second keeping its leading
						// space.
						_output += "&nbsp;&nbsp;" + addr.StreetAddress.Replace("\r\n","<br>&nbsp;&nbsp;").Replace(",","<br>&nbsp;&nbsp;") + "<br>";
					}
					if (addr.Locality != null && addr.Locality != "")
					{
						_output += "&nbsp;&nbsp;" + addr.Locality + "<br>";
					}
					if (addr.Region != null && addr.Region != "")
					{
						_output += "&nbsp;&nbsp;" + addr.Region + "<br>";
					}
					if (addr.Country != null && addr.Country != "")
					{
						_output += "&nbsp;&nbsp;" + addr.Country + "<br>";
					}
					if (addr.PostCode != null && addr.PostCode != "")
					{
						_output += "&nbsp;&nbsp;" + addr.PostCode + "<br>";
					}
					_output += "<br>";
				}
			}
			if (sc.CATEGORIES != null && sc.CATEGORIES.Count != 0 )
			{
				_output += "categories:&nbsp;";
				// Each category is followed by a break and indentation, so categories after the
				// first appear one per indented line.
				foreach (string cat in sc.CATEGORIES) 
				{
					_output += cat + "<br>&nbsp;&nbsp;";
				}
				_output += "<br>";
			}
			if (sc.NOTE != null && sc.NOTE != "")
			{
				_output += "<b>Note:</b><br>";
				_output += sc.NOTE + "<br>";
			}
			
			return _output;
		}
	}

}
