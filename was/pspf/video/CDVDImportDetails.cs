/*
 * Finds the first ready optical drive, skipping A: and B:, whose root holds a VIDEO_TS folder,
 * records its volume label and root, then queues the VOB files in that folder whose paths contain
 * "VTS". getDVD runs the drive search before the file scan, because the scan builds its path from
 * the drive root the search stored. An exception in either step reports the disc as not found.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace was.pspf.video
{
    class CDVDImportDetails
    {
        
        /// <summary>
        /// Filled by findDVD and findVOBFiles in turn, then handed to the caller by getDVD.
        /// </summary>
        private DVDDetails _details;

        //constructor
        public CDVDImportDetails()
        {
            _details = new DVDDetails();
        }

        public DVDFindStatusCode getDVD(ref DVDDetails detail)
        {
            if (findDVD() && findVOBFiles())
            {
                // The caller gets this instance's details object itself, so a later call on the
                // same instance refills what the caller holds.
                detail = _details;
                return DVDFindStatusCode.DVD_FOUND;
            }
            return DVDFindStatusCode.DVD_NOTFOUND;
        }


        private bool findDVD()
        {
            DriveInfo[] drives;
            string drv;
            string lbl;
            try
            {
                drives = DriveInfo.GetDrives();
                foreach (DriveInfo di in drives)
                {
                    drv = di.Name;
                    // Drive names are compared lower-cased with their trailing backslash, such as
                    // "a:\\". IsReady is tested before the volume label is read.
                    if (drv.ToLower() != "a:\\" && drv.ToLower() != "b:\\" && di.IsReady)
                    {
                        lbl = di.VolumeLabel;
                        if (di.DriveType == DriveType.CDRom)
                        {
                            if (isDVD(drv))
                            {
                                _details.Title = lbl; _details.DriveLetter = drv;
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception while going through the drives ends the search as if no disc were
                // found.
                return false;
            }
            return false;
        }

        private bool isDVD(string drv)
        {
            // Removes any @ and quote characters, then appends the folder name, so "D:\\" becomes
            // "D:\\VIDEO_TS".
            string tdrv = drv.Replace("@", "").Replace("\"", "") + "VIDEO_TS";
            if (Directory.Exists(tdrv))
            {
                return true;
            }
            return false;
        }

        private bool findVOBFiles()
        {
            // An empty DriveLetter means findDVD recorded no drive.
            if (_details == null || _details.DriveLetter == "")
                return false;
            try
            {
                string drv = _details.DriveLetter + "VIDEO_TS";
                string[] V = Directory.GetFiles(drv, "*.VOB");
                // Each scan starts a fresh queue, so a second call lists each file once.
                _details.VOBEntries = new Queue();
                foreach (string v in V)
                {
                    // Case-sensitive match on the full path, so "D:\\VIDEO_TS\\VTS_01_1.VOB" is
                    // kept and "D:\\VIDEO_TS\\VIDEO_TS.VOB" is not.
                    if (v.Contains("VTS"))
                    {
                        if (_details.VOBEntries == null)
                        {
                            _details.VOBEntries = new Queue();
                        }
                        _details.VOBEntries.Enqueue(v);
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
