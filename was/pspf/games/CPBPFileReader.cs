using System;
using System.IO;
using System.Drawing;

namespace was.pspf.games {
    /// <summary>
    /// Reads a package file's header, its PSF metadata block and its icon into a
    /// CInstalledGameData; importedGameData stays null on any failure.
    /// </summary>
    public class CPBPFileReader {
        private string _pbpPath;
        private CInstalledGameData _gameData;
        public CInstalledGameData importedGameData { get { return _gameData; } }

        public CPBPFileReader(string pbpPath) {
            _pbpPath = pbpPath;
        }

        /// <summary>
        /// Returns silently with no data when the path is null or missing, the header is malformed,
        /// the PSF block fails to parse, or any exception is thrown.
        /// </summary>
        public void importPBPFile() {
            if (_pbpPath == null || !File.Exists(_pbpPath))
                return;

            FileStream fs = null;
            BinaryReader br = null;
            try {
                fs = new FileStream(_pbpPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                br = new BinaryReader(fs);

                //PBP header
                //signature
                br.ReadBytes(4);
                //version
                br.ReadBytes(4);

                //now we have litte offsets to data
                //Files offset
                uint firstOffset = br.ReadUInt32();
                //image offset
                uint imageOffset = br.ReadUInt32();
                uint dataOffset = br.ReadUInt32();

                // A first offset inside the 20 header bytes read so far means a corrupt header, so
                // the import stops here.
                if (br.BaseStream.Position > firstOffset)
                    return;
                // Skips forward so the PSF reader starts exactly at the metadata block, e.g.
                // offset 40 at position 20 skips 20 bytes.
                if ((int)(firstOffset - br.BaseStream.Position) >= 0)
                    br.ReadBytes((int)(firstOffset - br.BaseStream.Position));

                //read PARAM.SFO
                CPSFReader psfReader = new CPSFReader();
                psfReader.setPSFBinaryReader(ref br);

                if (!psfReader.readPSFStream())
                    return;

                _gameData = new CInstalledGameData();
                _gameData.GameName = psfReader.getValueByKey("TITLE") as string;
                // InstalledPath holds the disc identifier, not a file system path.
                _gameData.InstalledPath = psfReader.getValueByKey("DISC_ID") as string;

                //Set the image
                string pngFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\pspfgt.png";

                // Setting fs.Position also moves br, since both share the same stream.
                fs.Position = imageOffset;

                FileStream newFile = new FileStream(pngFile, FileMode.Create);
                BinaryWriter bw = new BinaryWriter(newFile);

                // The icon runs from its own offset to the next entry's; zero or negative writes
                // an empty file.
                int imageLen = (int)(dataOffset - imageOffset);
                if(imageLen > 0)
                    bw.Write(br.ReadBytes(imageLen));
               
                bw.Close();
                newFile.Close();

                // The stream is closed even when the icon cannot be read.
                using (FileStream fs2 = new FileStream(pngFile, FileMode.Open))
                {
                    Bitmap tempBmp = new Bitmap(fs2);
                    // A drawn copy keeps the image usable after the temporary bitmap and stream
                    // are closed and the file is deleted.
                    _gameData.GameImage = new Bitmap(tempBmp);

                    tempBmp.Dispose();
                }

                File.Delete(pngFile);
            } 
            catch (Exception) { }
            finally {
                try {
                    if (br != null)
                        br.Close();
                    if (fs != null)
                        fs.Close();
                }catch(Exception ){}
            }
        }
    }

    public class CInstalledGameData {
        public Image GameImage;
        public string GameName;
        public string InstalledPath;
    }
}
