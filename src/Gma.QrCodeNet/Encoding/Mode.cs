/*
 * Encoding modes valued 1, 2, 4 and 8, matching the four-bit QR mode indicators.
 */
namespace Gma.QrCodeNet.Encoding {
    internal enum Mode {
        Numeric = 1,
        Alphanumeric = 2,
        EightBitByte = 4,
        Kanji = 8
    }
}
