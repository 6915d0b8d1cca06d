using System.Collections;
namespace was.pspf.video
{
	/// <summary>
	/// Summary description for DVDDetails.
	/// </summary>
	class DVDDetails
	{	public DVDDetails()
		{	Title="DVD";
			VOBEntries = new System.Collections.Queue();
		}
		public string Title;
		public Queue VOBEntries;
		public string DriveLetter;
	}
}
