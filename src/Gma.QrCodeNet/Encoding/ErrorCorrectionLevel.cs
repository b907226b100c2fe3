/*
 * The four error correction levels, L through H, valued 0 to 3.
 */
namespace Gma.QrCodeNet.Encoding {
    internal enum ErrorCorrectionLevel {
        L = 0,
        M,
        Q,
        H
    }
}
