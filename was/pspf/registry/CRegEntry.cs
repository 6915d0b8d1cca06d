/*
 * Stores and reads named values under a two-level subkey of HKEY_CURRENT_USER\Software, creating
 * either level when it is missing. Each public call opens the key afresh through the shared
 * preamble, does one read or write, and closes the key, so no handle is held between calls. If
 * creating or opening a level throws, the preamble returns HKEY_CURRENT_USER\Software itself, and
 * values are then read from and written there instead.
 */
namespace was.pspf.registry
{
	using System;
	using Microsoft.Win32;
	using System.Collections;
	using System.Security.Permissions;

	public class CRegEntry
	{
		static RegistryPermission _regPermission;
		static RegistryPermission _regPermission2;

        /// <summary>
        /// Walks from Software to the first subkey and then the second, opening each one writable;
        /// the caller owns the returned key and must close it.
        /// </summary>
        private static RegistryKey RegistryPreAmble()
        {
            _regPermission = new
                RegistryPermission(RegistryPermissionAccess.AllAccess, @"HKEY_CURRENT_USER\Software");
            RegistryKey regKey_root = Registry.CurrentUser.OpenSubKey("Software", true);
            // Each key that is stepped past is closed once its subkey is open.
            RegistryKey regKey_parent = regKey_root;

            // This name list decides between create and open; it is cleared and refilled to reuse
            // it for the second level.
            ArrayList names = new ArrayList(regKey_root.GetSubKeyNames());
            try
            {
                if (!names.Contains("BraroMex"))
                {
                    regKey_root = regKey_root.CreateSubKey("BraroMex");
                }
                else
                {
                    regKey_root = regKey_root.OpenSubKey("BraroMex", true);
                }
            }
            catch (Exception e)
            {
                regKey_root = Registry.CurrentUser.OpenSubKey("Software", true);
                return regKey_root;
            }

            regKey_parent.Close();
            regKey_parent = regKey_root;

            _regPermission2 = new
                RegistryPermission(RegistryPermissionAccess.AllAccess, @"HKEY_CURRENT_USER\Software\BraroMex");

            try
            {
                names.Clear();
                names.AddRange(regKey_root.GetSubKeyNames());
                if (!names.Contains("PSPFeeder"))
                {
                    regKey_root = regKey_root.CreateSubKey("PSPFeeder");
                }
                else
                {
                    regKey_root = regKey_root.OpenSubKey("PSPFeeder", true);
                }
            }
            catch (Exception e)
            {
                regKey_root = Registry.CurrentUser.OpenSubKey("Software", true);
                return regKey_root;
            }
            regKey_parent.Close();
            return regKey_root;
        }

		/// <summary>
		/// Scans the value names rather than reading keyname directly, so the read uses the name as
		/// it is stored.
		/// </summary>
		public static object readKeyValue(string keyname)
		{
            RegistryKey regKey_root = RegistryPreAmble();

            string[] valuenames = regKey_root.GetValueNames();
            foreach (string valuename in valuenames)
            {
                // Names match ignoring case, as in the registry. A value that exists but holds null
                // still returns null, the same as an absent name. The key is closed either way.
                if (string.Compare(valuename, keyname, true) == 0)
                {
                    object value = regKey_root.GetValue(valuename);
                    regKey_root.Close();
                    return value;
                }
            }

            regKey_root.Close();
			return null;
		}

		/// <summary>
		/// SetValue picks the registry value kind from the object's runtime type and overwrites any
		/// value with the same name.
		/// </summary>
		public static void setKeyValue(string keyname, object value)
		{
            RegistryKey regKey_root = RegistryPreAmble();
            regKey_root.SetValue(keyname, value);
            regKey_root.Close();
        }
	}
}
