// Stand-in for the vendor's licence service, which checks a registration key and cannot be had
// here: it refuses every key.
namespace was.pspf.cps
{
	public static class CLicenceService
	{
		public static bool IsValidKey(string name, string key)
		{
			return false;
		}
	}
}
