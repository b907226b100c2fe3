/*
 * Maps a QR matrix width to a drawing size; hidden from COM.
 */
using System.Runtime.InteropServices;


namespace Gma.QrCodeNet.Drawing {
    [ComVisible(false)]
    interface ISizeCalculation {
        DrawingSize GetSize(int matrixWidth);
    }
}
