/*
 * Parses a PSF key/value container from a byte stream into a list of CPSFKeyValuePair records,
 * then answers lookups by key. Input comes from openPSFFile, which loads a whole file into memory,
 * or from setPSFBinaryReader, which adopts a caller's reader at its current position. One of these
 * must run before readPSFStream. That method checks the 20-byte header, reads the fixed-size index
 * entries, then seeks to each key and value by offsets relative to the recorded start.
 * getValueByKey searches the list that readPSFStream fills.
 */
using System;
using System.Collections;
using System.IO;

namespace was.pspf.games
{
    public class CPSFReader
    {
        Stream           _fs;
        BinaryReader     _br;
        /// <summary>
        /// Stream position where the PSF begins. Every table offset is added to it, so a PSF
        /// embedded inside a larger stream still resolves correctly.
        /// </summary>
        Int64            _binaryReaderStart;

        /// <summary>
        /// Holds entries in index-table order and is rebuilt on every readPSFStream call.
        /// </summary>
        ArrayList        _keyValuePairs;

        public CPSFReader()
        {
        }

        /// <summary>
        /// open
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool openPSFFile(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            try
            {
                // The file is read whole and closed at once, so no handle is kept.
                _fs = new MemoryStream(File.ReadAllBytes(path));
                if (_fs != null)
                {
                    _br = new BinaryReader(_fs);
                    // A new MemoryStream starts at 0, so the base offset is 0 on this path.
                    _binaryReaderStart = _fs.Position;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// set ref to binaryReader
        /// </summary>
        /// <param name="br"></param>
        public void setPSFBinaryReader(ref BinaryReader br)
        {
            _br = br;
            _fs = br.BaseStream;
            // The PSF is taken to start at the reader's current position, so the caller must have
            // positioned the stream on the header.
            _binaryReaderStart = _fs.Position;
        }

        public bool readPSFStream()
        {
            if (_br == null)
            {
                return false;
            }

            _keyValuePairs = new ArrayList();

            long streamLength = _fs.Length;

            // Header: magic, version, key table offset, value table offset, entry count
            if (streamLength - _fs.Position < 20)
            {
                return false;
            }

            // Header starts with "PSF" magic
            char[] headerch     = _br.ReadChars(4);
            string headerString = new string(headerch);

            // The magic passes if "PSF" appears anywhere in the four characters read, so a leading
            // zero byte before it is accepted.
            if (headerString.IndexOf("PSF") < 0)
            {
                return false;
            }

            // Version, skipped
            _br.ReadBytes(4);
            // Both table offsets are relative to _binaryReaderStart, not to the current position.
            UInt32  offsetKeyTable     = _br.ReadUInt32();
            UInt32  offsetValueTable   = _br.ReadUInt32();
            UInt32  numberKeyValuePair = _br.ReadUInt32();

            // Each index table entry takes 16 bytes
            if (numberKeyValuePair > (streamLength - _fs.Position) / 16)
            {
                return false;
            }

            // Each entry holds a 2-byte key offset, 1 padding byte and 1 type byte, then the data
            // size, padded size and value offset at 4 bytes each, for 16 bytes in all. For
            // example, 10 entries need 160 bytes after the header.
            for (UInt32 i = numberKeyValuePair; i > 0; i--)
            {
                CPSFKeyValuePair o = new CPSFKeyValuePair();

                o.KeyTableOffset     = _br.ReadUInt16();
                _br.ReadByte();      // execpted as zero

                // Unknown type bytes are kept as cast, and the value switch below leaves Value
                // null for them.
                o.DataType           = (EPSFDataType) _br.ReadByte();
                o.SizeOfData         = _br.ReadUInt32();
                o.SizeOfDataPadded   = _br.ReadUInt32();
                o.ValueTableOffset   = _br.ReadUInt32();

                _keyValuePairs.Add(o);
            }

            for (int i = 0; i < _keyValuePairs.Count; i++)
            {
                CPSFKeyValuePair o = (CPSFKeyValuePair) _keyValuePairs[i];

                // read key value
                long keyPosition = Convert.ToInt64(_binaryReaderStart + offsetKeyTable + o.KeyTableOffset);
                // Only the key's start is bounds-checked. The loop below also stops at the end of
                // the stream if no terminator is found.
                if (keyPosition >= streamLength)
                {
                    return false;
                }
                _fs.Position = keyPosition;
                string key   = "";
                char   ch;
                // Reads one character at a time up to a zero character. With BinaryReader's
                // default UTF-8 decoding, a multi-byte character advances more than one byte.
                while (_fs.Position < streamLength && (ch = _br.ReadChar()) != 0x0000)
                {
                    key += ch.ToString();
                }
                o.Key = key;

                // read value value
                long valuePosition = Convert.ToInt64(_binaryReaderStart + offsetValueTable + o.ValueTableOffset);
                _fs.Position = valuePosition;

                switch (o.DataType)
                {
                    case EPSFDataType.TXT:
                        // SizeOfData counts the trailing zero, so it must be at least 1. A size of
                        // 5 reads four characters.
                        if (o.SizeOfData < 1 || valuePosition > streamLength || o.SizeOfData > streamLength - valuePosition)
                        {
                            return false;
                        }
                        string value = new string(_br.ReadChars((int) o.SizeOfData - 1));     // NOTE: SizeOfData contains 0x00 (null) at end
                        o.Value = value;
                        break;
                    case EPSFDataType.INT:
                        if (valuePosition > streamLength || streamLength - valuePosition < 4)
                        {
                            return false;
                        }
                        // Reads 4 little-endian bytes as a signed integer, whatever SizeOfData
                        // says.
                        int valueInt = _br.ReadInt32();
                        o.Value = valueInt;
                        break;
                    case EPSFDataType.BIN:
                        if (valuePosition > streamLength || o.SizeOfData > streamLength - valuePosition)
                        {
                            return false;
                        }
                        byte[] valueByte=_br.ReadBytes((int) o.SizeOfData);
                        o.Value = valueByte;
                        break;
                    default:
                        // Unrecognised types are not an error, and their Value stays null.
                        break;
                }

                _keyValuePairs[i] = o;
            }

            return true;
        }

        /// <summary>
        /// Gets the value for the specfied Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object getValueByKey(string key)
        {
            foreach (CPSFKeyValuePair kvp in _keyValuePairs)
            {
                // The comparison is ordinal and case-sensitive, and the first match wins if keys
                // repeat.
                if (kvp.Key == key)
                {
                    return kvp.Value;
                }
            }

            // Null is returned both for a missing key and for an entry whose Value was never set.
            return null;
        }
    }
}
