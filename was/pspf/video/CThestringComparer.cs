using System;
using System.Collections;

namespace was.pspf.video
{
	/// <summary>
	/// Summary description for CThestringComparer.
	/// </summary>
	class CThestringComparer: IComparer
	{
		#region IComparer Members
		/// <summary>
		/// Puts "The " before any name lacking it, so "Beatles" and "The Beatles" sort together,
		/// then compares ignoring case. A missing name counts as empty, so it sorts first.
		/// </summary>
		int IComparer.Compare(object x, object y)
		{	try
			{
				string s1=(string) x ?? "";
				string s2=(string) y ?? "";
				if(!s1.StartsWith("the ")&&!s1.StartsWith("The "))
				{	s1="The "+s1;
				}
				if(!s2.StartsWith("the ")&& !s2.StartsWith("The "))
				{	s2="The "+s2;
				}
			
				int compareToAns;
				CaseInsensitiveComparer myComp = new CaseInsensitiveComparer();
				compareToAns=myComp.Compare(s1,s2);//case insensetive compare
			
				return compareToAns;
			}
			catch(Exception)
			{	return 0;
			}
		}

		#endregion
	}
}
