using System;

namespace was.pspf.games
{
    /// <summary>
    /// One entry of the PSF index table plus the key and value read from the key and value tables.
    /// </summary>
    class CPSFKeyValuePair
    {
        public UInt16       KeyTableOffset;     // Offset at which Key starts (from Key_Table's begining in PSF File)
        public EPSFDataType DataType;           // Format of the Value

        public UInt32       SizeOfData;         // Size of the raw Value without padding
        public UInt32       SizeOfDataPadded;   // Size of the raw Value with padding added
        public UInt32       ValueTableOffset;   // Offset at which Value starts (from Key_Table's begining in PSF File)

        public string       Key;                // Key to which the values are associated

        /// <summary>
        /// Holds a string for TXT, an int for INT, a byte array for BIN, and stays null for any
        /// other data type.
        /// </summary>
        public object       Value;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CPSFKeyValuePair()
        {
            KeyTableOffset  = 0;
            DataType        = EPSFDataType.TXT;

            SizeOfData       = 0;
            SizeOfDataPadded = 0;
            ValueTableOffset = 0;

            Key   = "";
            Value = null;
        }
    }
}
