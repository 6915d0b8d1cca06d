/*
 * Carries a photo's source path, ID and load-from-file flag; the constructor sets the flag and
 * zeroes the ID.
 */
using System;

namespace was.pspf.music
{
    ///
    /// Summary description for PhotoCopyDetails.
    ///
    public struct PhotoCopyDetails
    {
        public string SourcePath;
        public UInt32 PhotoID;
        public bool LoadFromFile;

        public PhotoCopyDetails(bool _loadFromFile)
        {
            LoadFromFile = _loadFromFile;
            PhotoID = 0;
            SourcePath = "";
        }
    };
}
