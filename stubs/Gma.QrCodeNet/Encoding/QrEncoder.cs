// Stand-in for the encoder of the QR-code library that src/Gma.QrCodeNet comes from: no package
// registry serves that library, so QrEncoder hands the encoding to the QRCoder package and
// QrCode holds the module matrix it gives. Only what Util.geraQRCode calls is here.
using System;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    internal class QrEncoder
    {
        private readonly ErrorCorrectionLevel nivel;

        public QrEncoder(ErrorCorrectionLevel nivel)
        {
            this.nivel = nivel;
        }

        /// <summary>
        /// Encodes the text; false, and an empty code, when it cannot be encoded.
        /// </summary>
        public bool TryEncode(string conteudo, out QrCode qrCode)
        {
            qrCode = new QrCode();
            if (conteudo == null) return false;
            try
            {
                QRCodeGenerator.ECCLevel ecc = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), nivel.ToString());
                using (QRCodeGenerator gerador = new QRCodeGenerator())
                using (QRCodeData dados = gerador.CreateQrCode(conteudo, ecc))
                {
                    int largura = dados.ModuleMatrix.Count;
                    qrCode.Matrix = new bool[largura, largura];
                    for (int linha = 0; linha < largura; linha++)
                        for (int coluna = 0; coluna < largura; coluna++)
                            qrCode.Matrix[linha, coluna] = dados.ModuleMatrix[linha][coluna];
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The dark (true) and light modules, [row, column], quiet zone included.
    /// </summary>
    internal class QrCode
    {
        public bool[,] Matrix { get; internal set; }

        public QrCode()
        {
            Matrix = new bool[0, 0];
        }
    }
}
