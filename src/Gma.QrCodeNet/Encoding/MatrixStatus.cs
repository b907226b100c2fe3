/*
 * Three matrix states, with None as the zero default, then NoMask and Data.
 */
namespace Gma.QrCodeNet.Encoding {
    internal enum MatrixStatus {
        None = 0,
        NoMask,
        Data
    }
}
