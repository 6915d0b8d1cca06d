/*
 * Plain holder for one saved game's name, save date, image and save path.
 */
using System.Drawing;

namespace was.pspf.games {
    public class CSavedGameData {
        public string GameName;
        public string SavedDate;
        public Image GameImage;
        public string GameSavePath;
    }
}
