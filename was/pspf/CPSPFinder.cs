/*
 * Scans the machine's drives for a removable drive whose contents look like a PSP memory stick. It
 * returns the root path of the first match, or null when none match or enumeration fails. isPSP
 * decides a match by looking for marker folders or files at the drive root.
 */
using System;
using System.IO;

namespace was.pspf
{
    public class CPSPFinder
    {
        public static string findPSP()
        {
            DriveInfo[] dInfo;
            string drv;

            try
            {

                dInfo = DriveInfo.GetDrives();

                foreach (DriveInfo d in dInfo)
                {
                    // A drive that cannot be read is passed over, and the search goes on.
                    try
                    {
                        drv = d.Name;
                        // Drive roots come as "A:\" and "B:\", so the lowercase comparison skips
                        // those two letters before IsReady or VolumeLabel is touched.
                        if (drv.ToLower() == "a:\\" || drv.ToLower() == "b:\\")
                            continue;

                        if (d.IsReady)
                        {
                            string volumeLabel = d.VolumeLabel;

                            // The first Removable drive that passes isPSP wins, so drive
                            // enumeration order decides the result when several match.
                            if ((d.DriveType == DriveType.Removable) &&
                                isPSP(drv))
                            {
                                return drv;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }


        private static bool isPSP(string drv)
        {
            // A root such as "E:\" never equals "A" or "B", so this only rejects a bare letter
            // passed in.
            if (drv.ToUpper().Equals("A") || drv.ToUpper().Equals("B"))
                return false;

            // Names are appended with no separator, so drv must end in one: "E:\" gives "E:\PSP".
            string psp = drv.Replace("@", "").Replace("\"", "") + "PSP";
            string ind = drv.Replace("@", "").Replace("\"", "") + "MEMSTICK.IND";
            string pro = drv.Replace("@", "").Replace("\"", "") + "MSTK_PRO.IND";
            // A drive qualifies through the PSP folder alone, or through both .IND files together;
            // one .IND file is not enough.
            if (Directory.Exists(psp) ||
                (File.Exists(ind) && File.Exists(pro))
                )
            {
                return true;
            }

            return false;
        }
    }

}
