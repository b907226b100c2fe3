/*
 * Eight mask pattern choices, Type0 through Type7, valued 0 to 7.
 */
namespace Gma.QrCodeNet.Encoding {
    internal enum MaskPatternType {
        Type0 = 0,
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        Type7
    }
}
