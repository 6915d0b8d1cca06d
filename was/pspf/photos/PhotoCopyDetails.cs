using was.pspf.video;

namespace was.pspf.photos
{
	/// <summary>
	/// This struct holds all the image details we will need to operate on an image.
	/// </summary>
	public struct PhotoCopyDetails
	{
		// CR 97 - is now the file name and path
		public string SourcePath;
		public uint PhotoID;
		public ECopyStatus CopyStatus;
		public bool LoadFromFile;
		public string PhotoName;

		/// <summary>
		/// Only LoadFromFile is given; the rest start as an unnumbered, unnamed photo that has not
		/// yet been copied.
		/// </summary>
		public PhotoCopyDetails(bool _loadFromFile)
		{
			LoadFromFile = _loadFromFile;
			PhotoID = 0;
			SourcePath = "";
			PhotoName = "";
			CopyStatus = ECopyStatus.NOT_COPIED;
		}
	}

}
