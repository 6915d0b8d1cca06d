/*
 * Reads and writes vCard text files, turning lines into vCardContent objects and back. ReadVCF
 * reads the file one line at a time and joins lines broken by a trailing "=". It splits each line
 * at its first colon into ';'-separated parameter and value parts, fills the current card by
 * property name and queues the card when an END line arrives; TypePresent decides which parameter
 * words are set. WriteVCF goes the other way: it builds the whole card as a queue of
 * CRLF-terminated lines and writes them in one pass. Errors are printed to the console and
 * reported as null or false rather than thrown. GenerateUID and GetCardRevisionDate derive an
 * identifier and parse the REV value, which WriteVCF fills with the current time when it is
 * absent.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace was.vcard
{
	/// <summary>
	/// Summary description for vCard.
	/// </summary>
	public class vCard
	{
		/// <summary>
		/// Every member shown is static, so no instance is needed, and the constructor sets
		/// nothing.
		/// </summary>
		public vCard()
		{
		}

		/// <summary>
		/// returns a queue of vCardContent
		/// </summary>
		public static Queue ReadVCF(string vcfPath)
		{
			// A missing path and a file that cannot be opened both give null rather than an empty
			// queue, so callers must tell null apart from a file that holds no cards.
			if(!File.Exists(vcfPath))
			{
				return null;
			}

			// Holds finished cards in file order. Only cards closed by an END line reach it, so a
			// file cut off in the middle of a card loses that card.
			Queue vcQueue = new Queue();

			StreamReader sr;

			try
			{
				sr = File.OpenText(vcfPath);
			}
			catch(Exception e)
			{
				Console.WriteLine("Error opening " + vcfPath + "\r\n" + e.ToString());
				return null;
			}


			string s;


			// A placeholder card: fields that appear before any BEGIN land here and are queued
			// only if an END follows them.
			vCardContent vc = new vCardContent();


			// Reads one physical line at a time; a card's fields are kept in vc until an END line
			// queues it, so the order BEGIN, fields, END matters. The reader is closed however the
			// loop ends.
			using(sr)
			while((s = sr.ReadLine()) != null)
			{
				// support for "quoted-printable"
				while(s.EndsWith("="))
				{
					// A trailing '=' marks a quoted-printable soft break. The '=' is dropped and
					// the next physical line is appended, and this repeats while the joined text
					// still ends in '='. Example: "NOTE:Hello=" followed by "World" becomes
					// "NOTE:HelloWorld". At end of file ReadLine returns null, and concatenating
					// null adds nothing.
					s = s.Remove(s.Length-1, 1);
					s = s + sr.ReadLine();
				}	
			
				// Process data
				// Look for the type delimiter
				int typeDelimiter = s.IndexOf(":");

				// Only the first colon separates name from value, so colons inside the value, as
				// in a URL or a time, survive. Lines with no colon are skipped entirely.
				if(typeDelimiter >= 0)
				{
					// Collect and process data
					string[] dataType = s.Substring(0, typeDelimiter).Split(new Char[] {';'});

					// Both halves are split on every ';' with no escape handling, so structured
					// values map to positional components. Example: "N:Doe;John;;Mr." gives data =
					// {"Doe","John","","Mr."}.
					string[] data = s.Substring(typeDelimiter+1, s.Length - (typeDelimiter+1)).Split(new Char[] {';'}); 

					for(int i=0; i < data.Length; i++)
					{
						// Each component is decoded. A backslash-comma-space sequence becomes
						// CRLF, which WriteVCF turns back into a comma for ADR and LABEL. The
						// quoted-printable codes =0A and =0D become LF and CR, and any other =XX
						// code is left as it is.
						data[i] = data[i].Replace("\\, ", "\r\n").Replace("=0A", "\n" ).Replace("=0D", "\r");
					}

					// process the data according to the datatype in the .dataType[0] item
                    if (dataType.Length > 0)
                    {
                        // The property name is compared exactly and case-sensitively. Names such
                        // as "tel", or ones with a group prefix like "item1.TEL", match no case,
                        // and their lines are ignored. Parameters stay in dataType[1..] for the
                        // cases that read them.
                        switch (dataType[0])
                        {
                            case "BEGIN":
                                // BEGIN starts a fresh card whatever its value text is, discarding
                                // any unfinished card. Each card records the path it came from.
                                vc = new vCardContent();
                                vc.fileName = vcfPath;
                                break;

                            case "END":
                                // The card object itself is queued, and the next BEGIN creates a
                                // new object, so queued cards are not changed afterwards. Two END
                                // lines with no BEGIN between them queue the same object twice.
                                vcQueue.Enqueue(vc);
                                break;

                            case "NICKNAME":
                                if (data.Length > 0)
                                {
                                    // Each comma-separated nickname becomes one array element. A
                                    // later NICKNAME line replaces the earlier list rather than
                                    // extending it.
                                    String[] nicknames = data[0].Split(new Char[] { ',' });

                                    vc.NICKNAME = Array.CreateInstance(typeof(String), nicknames.Length);

                                    if (nicknames.Length >= 1)
                                    {
                                        for (int j = 0; j < nicknames.Length; j++)
                                        {
                                            vc.NICKNAME.SetValue(nicknames[j], j);
                                        }
                                    }
                                }
                                break;

                            case "FN":
                                // FN and VERSION take data[0] directly, and as with the other
                                // single-value fields, a later line of the same name overwrites
                                // the earlier value.
                                vc.FN = data[0];
                                break;

                            case "N":
                                if (data.Length > 0)
                                {
                                    // N components are positional: family, given, additional
                                    // names, prefixes, suffixes. Components missing at the end
                                    // leave those members of vc.N as they were.
                                    vc.N.FamilyName = data[0];
                                }
                                if (data.Length > 1)
                                {
                                    vc.N.GivenName = data[1];
                                }
                                if (data.Length > 2)
                                {
                                    vc.N.AdditionalNames = data[2];
                                }
                                if (data.Length > 3)
                                {
                                    vc.N.HonorificPrefixes = data[3];
                                }
                                if (data.Length > 4)
                                {
                                    vc.N.HonorificSuffixes = data[4];
                                }
                                break;

                            case "ADR":
                                // A new entry is made for each ADR line, so a card can hold
                                // several addresses in file order.
                                ADR_Definition ADR = new ADR_Definition();

                                // Every parameter segment, including the property name in
                                // dataType[0], is tested by substring. Within a group the later
                                // check wins when both words appear: "TYPE=home,work" gives work,
                                // intl beats dom and parcel beats postal. A later segment can also
                                // override an earlier one, and words that match nothing set
                                // nothing.
                                for (int i = 0; i < dataType.Length; i++)
                                {
                                    String adrDataType = dataType[i];

                                    if (TypePresent(adrDataType, "dom"))
                                    {
                                        ADR.DeliveryTypeGeo = DELIVERY_TYPE_GEO.dom;
                                    }
                                    if (TypePresent(adrDataType, "intl"))
                                    {
                                        ADR.DeliveryTypeGeo = DELIVERY_TYPE_GEO.intl;
                                    }
                                    if (TypePresent(adrDataType, "postal"))
                                    {
                                        ADR.DeliveryTypePhysical = DELIVERY_TYPE_PHYSICAL.postal;
                                    }
                                    if (TypePresent(adrDataType, "parcel"))
                                    {
                                        ADR.DeliveryTypePhysical = DELIVERY_TYPE_PHYSICAL.parcel;
                                    }
                                    if (TypePresent(adrDataType, "home"))
                                    {
                                        ADR.LocationType = LOCATION.home;
                                    }
                                    if (TypePresent(adrDataType, "work"))
                                    {
                                        ADR.LocationType = LOCATION.work;
                                    }
                                }

                                // The seven ADR components in order are post office box, extended
                                // address, street, locality, region, postal code and country.
                                // Example: "ADR;TYPE=work:;;1 Main St;Springfield;IL;62701;USA"
                                // leaves POBox and ExtendedAddress empty.
                                if (data.Length > 0)
                                {
                                    ADR.POBox = data[0];
                                }
                                if (data.Length > 1)
                                {
                                    ADR.ExtendedAddress = data[1];
                                }
                                if (data.Length > 2)
                                {
                                    ADR.StreetAddress = data[2];
                                }
                                if (data.Length > 3)
                                {
                                    ADR.Locality = data[3];
                                }
                                if (data.Length > 4)
                                {
                                    ADR.Region = data[4];
                                }
                                if (data.Length > 5)
                                {
                                    ADR.PostCode = data[5];
                                }
                                if (data.Length > 6)
                                {
                                    ADR.Country = data[6];
                                }

                                if (vc.ADR == null)
                                {
                                    // The list is created on the first ADR, so a card with no
                                    // addresses keeps ADR null, and WriteVCF skips the section
                                    // when it is null.
                                    vc.ADR = new ArrayList();
                                }
                                vc.ADR.Add(ADR);
                                break;

                            case "LABEL":
                                // LABEL uses the same type words and precedence as ADR but keeps
                                // only data[0], so any label text after a ';' is dropped.
                                LABEL_Definition LABEL = new LABEL_Definition();

                                for (int i = 0; i < dataType.Length; i++)
                                {
                                    String adrDataType = dataType[i];

                                    if (TypePresent(adrDataType, "dom"))
                                    {
                                        LABEL.DeliveryTypeGeo = DELIVERY_TYPE_GEO.dom;
                                    }
                                    if (TypePresent(adrDataType, "intl"))
                                    {
                                        LABEL.DeliveryTypeGeo = DELIVERY_TYPE_GEO.intl;
                                    }
                                    if (TypePresent(adrDataType, "postal"))
                                    {
                                        LABEL.DeliveryTypePhysical = DELIVERY_TYPE_PHYSICAL.postal;
                                    }
                                    if (TypePresent(adrDataType, "parcel"))
                                    {
                                        LABEL.DeliveryTypePhysical = DELIVERY_TYPE_PHYSICAL.parcel;
                                    }
                                    if (TypePresent(adrDataType, "home"))
                                    {
                                        LABEL.LocationType = LOCATION.home;
                                    }
                                    if (TypePresent(adrDataType, "work"))
                                    {
                                        LABEL.LocationType = LOCATION.work;
                                    }
                                }

                                if (data.Length > 0)
                                {
                                    LABEL.Address = data[0];
                                }

                                if (vc.LABEL == null)
                                {
                                    vc.LABEL = new ArrayList();
                                }
                                vc.LABEL.Add(LABEL);
                                break;

                            case "TEL":
                                TEL_Definition TEL = new TEL_Definition();

                                // The capability words set independent flags that can combine; for
                                // example, "TEL;TYPE=cell,voice" sets IsCell and IsVoice. The
                                // location is checked as home, then work, then car, so car wins
                                // when several appear.
                                for (int i = 0; i < dataType.Length; i++)
                                {
                                    String telDataType = dataType[i];

                                    if (TypePresent(telDataType, "msg"))
                                    {
                                        TEL.IsVoiceMessageCapable = true;
                                    }

                                    if (TypePresent(telDataType, "home"))
                                    {
                                        TEL.LocationType = LOCATION.home;
                                    }
                                    if (TypePresent(telDataType, "work"))
                                    {
                                        TEL.LocationType = LOCATION.work;
                                    }
                                    if (TypePresent(telDataType, "car"))
                                    {
                                        TEL.LocationType = LOCATION.car;
                                    }
                                    if (TypePresent(telDataType, "voice"))
                                    {
                                        TEL.IsVoice = true;
                                    }
                                    if (TypePresent(telDataType, "fax"))
                                    {
                                        TEL.IsFax = true;
                                    }
                                    if (TypePresent(telDataType, "cell"))
                                    {
                                        TEL.IsCell = true;
                                    }
                                    if (TypePresent(telDataType, "video"))
                                    {
                                        TEL.IsVideo = true;
                                    }
                                    if (TypePresent(telDataType, "pager"))
                                    {
                                        TEL.IsPager = true;
                                    }
                                    if (TypePresent(telDataType, "bbs"))
                                    {
                                        TEL.IsBBS = true;
                                    }
                                    if (TypePresent(telDataType, "modem"))
                                    {
                                        TEL.IsModem = true;
                                    }
                                    if (TypePresent(telDataType, "isdn"))
                                    {
                                        TEL.IsISDN = true;
                                    }
                                    if (TypePresent(telDataType, "pcs"))
                                    {
                                        TEL.IsPCS = true;
                                    }
                                }

                                if (data.Length > 0)
                                {
                                    TEL.TelephoneNumber = data[0];
                                }

                                if (vc.TEL == null)
                                {
                                    vc.TEL = new ArrayList();
                                }
                                vc.TEL.Add(TEL);
                                break;

                            case "EMAIL":
                                EMAIL_Definition EMAIL = new EMAIL_Definition();

                                // pref can appear alongside a type. x400 is checked after internet
                                // and wins if both appear, and a line with no type word leaves
                                // EmailType at its default.
                                for (int i = 0; i < dataType.Length; i++)
                                {
                                    String emailDataType = dataType[i];

                                    if (TypePresent(emailDataType, "pref"))
                                    {
                                        EMAIL.IsPref = true;
                                    }

                                    if (TypePresent(emailDataType, "internet"))
                                    {
                                        EMAIL.EmailType = EMAIL_TYPE.internet;
                                    }
                                    if (TypePresent(emailDataType, "x400"))
                                    {
                                        EMAIL.EmailType = EMAIL_TYPE.x400;
                                    }
                                }

                                if (data.Length > 0)
                                {
                                    EMAIL.EmailAddress = data[0];
                                }

                                if (vc.EMAIL == null)
                                {
                                    vc.EMAIL = new ArrayList();
                                }
                                vc.EMAIL.Add(EMAIL);
                                break;

                            case "MAILER":
                                if (data.Length > 0)
                                {
                                    vc.MAILER = data[0];
                                }
                                break;

                            case "TITLE":
                                if (data.Length > 0)
                                {
                                    vc.TITLE = data[0];
                                }
                                break;

                            case "ROLE":
                                if (data.Length > 0)
                                {
                                    vc.ROLE = data[0];
                                }
                                break;

                            case "ORG":
                                if (data.Length > 0)
                                {
                                    // ORG keeps every ';'-separated unit with the organization
                                    // name first; for example, "ORG:Acme;Sales" gives
                                    // {"Acme","Sales"}. A later ORG line replaces the array.
                                    vc.ORG = Array.CreateInstance(typeof(String), data.Length);
                                    for (int i = 0; i < data.Length; i++)
                                    {
                                        vc.ORG.SetValue(data[i], i);
                                    }
                                }
                                break;

                            case "CATEGORIES":
                                if (data.Length > 0)
                                {
                                    // CATEGORIES accumulate: the comma list in data[0] is appended
                                    // to whatever earlier lines added, and duplicates are kept.
                                    if (vc.CATEGORIES == null)
                                    {
                                        vc.CATEGORIES = new ArrayList();
                                    }
                                    vc.CATEGORIES.AddRange(data[0].Split(new Char[] { ',' }));
                                }
                                break;

                            case "NOTE":
                                if (data.Length > 0)
                                {
                                    vc.NOTE = data[0];
                                }
                                break;

                            case "PRODID":
                                if (data.Length > 0)
                                {
                                    vc.PRODID = data[0];
                                }
                                break;

                            case "REV":
                                if (data.Length > 0)
                                {
                                    vc.REV = data[0];
                                }
                                break;

                            case "SORT-STRING":
                                if (data.Length > 0)
                                {
                                    vc.SORT_STRING = data[0];
                                }
                                break;

                            case "UID":
                                if (data.Length > 0)
                                {
                                    vc.UID = data[0];
                                }
                                break;

                            case "URL":
                                if (data.Length > 0)
                                {
                                    vc.URL = data[0];
                                }
                                break;

                            case "VERSION":
                                vc.VERSION = data[0];
                                break;

                            case "CLASS":
                                if (data.Length > 0)
                                {
                                    // CLASS accumulates across lines the same way as CATEGORIES,
                                    // split on commas and appended.
                                    if (vc.CLASS == null)
                                    {
                                        vc.CLASS = new ArrayList();
                                    }
                                    vc.CLASS.AddRange(data[0].Split(new Char[] { ',' }));
                                }
                                break;
                        }
                    }
				}
			}
			// Cards come out in the order their END lines were read.
			return vcQueue;
		}
	
		/// <summary>
		/// Any existing file is deleted before anything is written. If the delete fails, the method
		/// returns false and the file is left alone. If a later step fails, it returns false and
		/// the old contents are already gone.
		/// </summary>
		public static bool WriteVCF(string vcfPath, vCardContent nc)
		{
			try
			{
				if(File.Exists(vcfPath))
				{
					File.Delete(vcfPath);
				}
			}
			catch(Exception)
			{
				return false;
			}

			// Lines are collected first, each already ending in CRLF, and written in one pass at
			// the end, so the order of enqueueing is the order in the file.
			Queue fi = new Queue();	
	
			string line = "";

			char[] trimPattern = {','};

			fi.Enqueue("BEGIN:VCARD\r\n");
			// VERSION is always written as 3.0, whatever the card's VERSION member holds.
			fi.Enqueue("VERSION:3.0\r\n");
			// N is written for every card. Null name parts concatenate as empty, so a card with no
			// name still produces "N:;;;;".
			fi.Enqueue("N:" + nc.N.FamilyName + ";" + nc.N.GivenName + ";" + nc.N.AdditionalNames + ";" + nc.N.HonorificPrefixes + ";" +  nc.N.HonorificSuffixes + "\r\n");
			if(nc.FN != null && nc.FN != "")
			{
				fi.Enqueue("FN:" + nc.FN + "\r\n");
			}
			else
			{
				// When FN is null or empty, it is built as given name, a space, then family name,
				// e.g. "John Doe". With both parts empty it is a single space.
				fi.Enqueue("FN:" + nc.N.GivenName + " " + nc.N.FamilyName + "\r\n");
			}

			if(nc.NICKNAME != null)
			{ 
				line = "NICKNAME:";
				foreach(String value in nc.NICKNAME)
				{
					line = line + value + ",";
				}
				// Values are joined with commas and the trailing commas are trimmed. An empty
				// array gives a bare "NICKNAME:".
				fi.Enqueue(line.TrimEnd(trimPattern) + "\r\n");
			}

			if(nc.ADR != null)
			{
				foreach(ADR_Definition adr in nc.ADR)
				{
					line = "ADR;";

					// An enum member equal to 0 counts as unset and adds no type word, and TYPE=
					// is added only when at least one member is set. Words follow the order
					// location, geographic, physical; for example, work and intl give
					// "ADR;TYPE=work,intl:".
					if(adr.LocationType != 0 || adr.DeliveryTypeGeo != 0 || adr.DeliveryTypePhysical != 0)
					{
						line += "TYPE=";
					}
					if(adr.LocationType != 0)	
					{
						line = line + adr.LocationType.ToString().ToLower() + ",";
					}
					if(adr.DeliveryTypeGeo != 0)
					{
						line = line + adr.DeliveryTypeGeo.ToString().ToLower() + ",";
					}
					if(adr.DeliveryTypePhysical != 0)
					{
						line = line + adr.DeliveryTypePhysical.ToString().ToLower() + ",";
					}
					line = line.TrimEnd(trimPattern);
					line += ":";

					// The seven components are written in the same order ReadVCF reads them, with
					// null members written as empty. CRLF inside a component, which ReadVCF makes
					// from backslash-comma-space, comes out as a plain comma.
					line += adr.POBox + ";" + adr.ExtendedAddress + ";" + adr.StreetAddress + ";" + adr.Locality + ";" + adr.Region + ";" + adr.PostCode + ";" + adr.Country; 
					
					// Remove any carriage returns
					line = line.Replace("\r\n", ",");

					fi.Enqueue(line + "\r\n");
				}
			}

			if(nc.LABEL != null)
			{
				foreach(LABEL_Definition ldef in nc.LABEL)
				{
					// Type words are built the same way as for ADR.
					line = "LABEL;";

					if(ldef.LocationType != 0 || ldef.DeliveryTypeGeo != 0 || ldef.DeliveryTypePhysical != 0)
					{
						line += "TYPE=";
					}
					if(ldef.LocationType != 0)	
					{
						line = line + ldef.LocationType.ToString().ToLower() + ",";
					}
					if(ldef.DeliveryTypeGeo != 0)
					{
						line = line + ldef.DeliveryTypeGeo.ToString().ToLower() + ",";
					}
					if(ldef.DeliveryTypePhysical != 0)
					{
						line = line + ldef.DeliveryTypePhysical.ToString().ToLower() + ",";
					}
					line = line.TrimEnd(trimPattern);
					line += ":";

					line += ldef.Address;

					// Remove any carriage returns
					line = line.Replace("\r\n", ",");

					fi.Enqueue(line + "\r\n");
				}
			}

			if(nc.TEL != null)
			{ 
				foreach(TEL_Definition tel in nc.TEL)
				{
					line = "TEL;";

					// TYPE= is added if any flag or a location is set. The words then follow a
					// fixed order whatever order the source file used: IsCell, IsVoice and
					// location work give "TEL;TYPE=cell,voice,work:555 0100".
					if(tel.IsBBS || tel.IsCell || tel.IsFax || tel.IsISDN || tel.IsModem || tel.IsPager || tel.IsPCS || tel.IsVideo || tel.IsVoice || tel.IsVoiceMessageCapable || tel.LocationType != 0)
					{
						line += "TYPE=";
					}

					if(tel.IsBBS)				{line += "bbs,";}
					if(tel.IsCell)				{line += "cell,";}
					if(tel.IsFax)				{line += "fax,";}
					if(tel.IsISDN)				{line += "isdn,";}
					if(tel.IsModem)			{line += "modem,";}
					if(tel.IsPager)			{line += "pager,";}
					if(tel.IsPCS)				{line += "pcs,";}
					if(tel.IsVideo)			{line += "video,";}
					if(tel.IsVoice)			{line += "voice,";}
					if(tel.IsVoiceMessageCapable)	{line += "msg,";}
					if(tel.LocationType != 0)		{line = line + tel.LocationType.ToString().ToLower() + ",";}

					line = line.TrimEnd(trimPattern);
					// Unlike ADR and LABEL, the number is written without any CRLF replacement.
					line = line + ":" + tel.TelephoneNumber;

					fi.Enqueue(line + "\r\n");
				}
			}
			
			if(nc.EMAIL != null)
			{ 
				foreach(EMAIL_Definition em in nc.EMAIL)
				{
					line = "EMAIL;";

					// pref follows the email type, or is the only type: "EMAIL;TYPE=pref:".
					if(em.EmailType != 0)	{line = line + "TYPE=" + em.EmailType.ToString().ToLower();}
					if(em.IsPref)		{line += (em.EmailType != 0 ? ",pref" : "TYPE=pref");}

					// Example: type internet with IsPref gives "EMAIL;TYPE=internet,pref:"
					// followed by the address.
					line = line + ":" + em.EmailAddress;

					fi.Enqueue(line + "\r\n");
				}
			}

			// These single-value fields are skipped only when null. An empty string still writes
			// an empty property line such as "MAILER:".
			if(nc.MAILER != null)
			{
				fi.Enqueue("MAILER:" + nc.MAILER + "\r\n");
			}
			
			if(nc.TITLE != null)
			{
				fi.Enqueue("TITLE:" + nc.TITLE + "\r\n");
			}

			if(nc.ROLE != null)
			{
				fi.Enqueue("ROLE:" + nc.ROLE + "\r\n");
			}

			if(nc.ORG != null)
			{
				line = "ORG:";
				foreach(String value in nc.ORG)
				{
					line = line + value + ";";
				}
				// Every trailing ';' is dropped, e.g. "ORG:Acme;Sales", so empty trailing units also
				// vanish.
				line = line.TrimEnd(';');
				fi.Enqueue(line + "\r\n");
			}

			if(nc.CATEGORIES != null)
			{
				line = "CATEGORIES:";
				foreach(String value in nc.CATEGORIES)
				{
					line = line + value + ",";
				}
				// Categories gathered from all the CATEGORIES lines ReadVCF saw are joined here
				// into one comma-separated line.
				line = line.TrimEnd(trimPattern);
				fi.Enqueue(line + "\r\n");
			}

			if(nc.NOTE != null)
			{
				fi.Enqueue("NOTE:" + nc.NOTE + "\r\n");
			}

			// PRODID is always this fixed text, and the card's own PRODID member is not written.
			fi.Enqueue("PRODID:iPodCopy\r\n");

			if(nc.REV == null)
			{
				// With no REV, the current local time is written in the current culture's default
				// format rather than the compact ISO form. GetCardRevisionDate reads that text
				// through its culture fallback.
				fi.Enqueue("REV:" + DateTime.Now.ToString() + "\r\n");
			}
			else
			{
				fi.Enqueue("REV:" + nc.REV + "\r\n");
			}
			
			if(nc.SORT_STRING != null)
			{
				fi.Enqueue("SORT-STRING:" + nc.SORT_STRING + "\r\n");
			}
			
			if(nc.UID != null)
			{
				fi.Enqueue("UID:" + nc.UID + "\r\n");
			}
			
			if(nc.URL != null)
			{
				fi.Enqueue("URL:" + nc.URL + "\r\n");
			}
			
			if(nc.CLASS != null)
			{
				// Each CLASS value goes on its own line, unlike CATEGORIES, which are joined into
				// one.
				foreach(String value in nc.CLASS)
				{
					fi.Enqueue("CLASS:" + value + "\r\n");
				}
			}

			fi.Enqueue("END:VCARD\r\n");

			StreamWriter sw;

			try
			{
				// The writer opens the file for overwrite rather than append, in UTF-8. AutoFlush
				// pushes each line to the file as it is written.
				sw = new StreamWriter(vcfPath, false, System.Text.Encoding.UTF8);
				sw.AutoFlush = true;

				// Write out all the collected lines
				foreach(String li in fi)
				{
					sw.Write(li );
				}
				
				sw.Close();
			}
			catch(Exception e)
			{
				// Any open or write error is printed and reported to the caller as false.
				Console.WriteLine("Error Writing Cal file\r\n" + e.ToString());
				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the identifier from "ipc", then the family and given names when they are
		/// non-empty, then the current tick count, and replaces each listed punctuation character
		/// with '_'. Example: family "O'Brien" and given "Ann" give "ipcO_BrienAnn" followed by the
		/// tick digits. The card is only read despite the ref parameter, so the caller must store
		/// the result. Two calls for the same names within one tick return the same string.
		/// </summary>
		public static string GenerateUID(ref vCardContent vc)
		{
			string fileName = "ipc";

			if(vc.N.FamilyName != null && vc.N.FamilyName != "")
			{
				fileName += vc.N.FamilyName;
			}
			if(vc.N.GivenName != null && vc.N.GivenName != "")
			{
				fileName += vc.N.GivenName;
			}

			DateTime dt = DateTime.Now;
			fileName += dt.Ticks.ToString();

			//Tidy up any illegal chars
			fileName = fileName.Replace("?","_").Replace("*","_").Replace("|","_").Replace("<","_").Replace(">","_").Replace("^","_").Replace("+","_").Replace("=","_").Replace("[","_").Replace("]","_").Replace("\\","_").Replace("/","_").Replace(":","_").Replace("'","_").Replace("\"","_");
		
			return fileName;
		}

		/// <summary>
		/// A case-insensitive substring test rather than a token match: "TYPE=WORK,PREF" contains
		/// both "work" and "pref". Any parameter text that merely contains the word counts, and so
		/// does the property name itself.
		/// </summary>
		private static bool TypePresent(string typeDefinitionString, string typeFind)
		{
			String cmpSt = typeFind.ToLower();
			String tDef = typeDefinitionString.ToLower();
	
			if(tDef.IndexOf(cmpSt) == -1)
			{
				return false;
			}
			return true;
		}

		public static DateTime GetCardRevisionDate(vCardContent vcard)
		{
			// load the REV date
			String stringDate = vcard.REV;

			// Takes the compact ISO form of vCard files, e.g. "19951031T222710Z", or else the
			// current culture; a null REV gives DateTime.MinValue, and text that cannot be parsed
			// throws FormatException.
			DateTime dt;
			// The exact formats are tried first with the invariant culture; a date alone, such as
			// "19951031", parses as midnight of that day.
			if(stringDate == null || !DateTime.TryParseExact(stringDate, new string[] {"yyyyMMdd'T'HHmmssK", "yyyyMMdd'T'HHmmss", "yyyyMMdd"}, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
			{
				// The fallback parses with the current culture, the same culture whose format
				// WriteVCF uses when it fills REV from DateTime.Now.
				dt = Convert.ToDateTime(stringDate);
			}

			return dt;
		}
	}
}
