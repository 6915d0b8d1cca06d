using System;
using System.Collections;

namespace was.vcard
{
	/// <summary>
	/// One card as vCard.ReadVCF reads it and vCard.WriteVCF writes it. Each field is named after
	/// its vCard property; a property that is absent stays null.
	/// </summary>
	public class vCardContent
	{
		public string fileName;
		public string FN;
		public N_Definition N;
		public Array NICKNAME;
		public ArrayList ADR;
		public ArrayList LABEL;
		public ArrayList TEL;
		public ArrayList EMAIL;
		public string MAILER;
		public string TITLE;
		public string ROLE;
		public Array ORG;
		public ArrayList CATEGORIES;
		public string NOTE;
		public string PRODID;
		public string REV;
		public string SORT_STRING;
		public string UID;
		public string URL;
		public string VERSION;
		public ArrayList CLASS;
	}

	// Zero means "not set" in each of these; the other names are the vCard words.
	public enum LOCATION { none, home, work, car }
	public enum DELIVERY_TYPE_GEO { none, dom, intl }
	public enum DELIVERY_TYPE_PHYSICAL { none, postal, parcel }
	public enum EMAIL_TYPE { none, internet, x400 }

	public struct ADR_Definition
	{
		public LOCATION LocationType;
		public DELIVERY_TYPE_GEO DeliveryTypeGeo;
		public DELIVERY_TYPE_PHYSICAL DeliveryTypePhysical;
		public string POBox;
		public string ExtendedAddress;
		public string StreetAddress;
		public string Locality;
		public string Region;
		public string PostCode;
		public string Country;
	}

	public struct LABEL_Definition
	{
		public LOCATION LocationType;
		public DELIVERY_TYPE_GEO DeliveryTypeGeo;
		public DELIVERY_TYPE_PHYSICAL DeliveryTypePhysical;
		public string Address;
	}

	public struct TEL_Definition
	{
		public LOCATION LocationType;
		public bool IsVoiceMessageCapable;
		public bool IsVoice;
		public bool IsFax;
		public bool IsCell;
		public bool IsVideo;
		public bool IsPager;
		public bool IsBBS;
		public bool IsModem;
		public bool IsISDN;
		public bool IsPCS;
		public string TelephoneNumber;
	}

	public struct EMAIL_Definition
	{
		public EMAIL_TYPE EmailType;
		public bool IsPref;
		public string EmailAddress;
	}
}
