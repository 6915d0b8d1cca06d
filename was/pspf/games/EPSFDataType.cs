/*
 * Gives names to three data-type codes, 0, 2 and 4; other values stay unnamed.
 */
using was.utilities;

namespace was.pspf.games {
    internal enum EPSFDataType {
        BIN = 0,
        TXT = 2,
        INT = 4
    }
}
