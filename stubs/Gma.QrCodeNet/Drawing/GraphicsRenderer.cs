// Stand-in for the drawing part of the QR-code library that src/Gma.QrCodeNet comes from: no package
// registry serves that library. GraphicsRenderer paints a module matrix with System.Drawing at
// the size that an ISizeCalculation gives. Only what Util.geraQRCode calls is here.
using System.Drawing;

namespace Gma.QrCodeNet.Drawing
{
    internal class GraphicsRenderer
    {
        private readonly ISizeCalculation tamanho;
        private readonly Brush escuro;
        private readonly Brush claro;

        public GraphicsRenderer(ISizeCalculation tamanho, Brush escuro, Brush claro)
        {
            this.tamanho = tamanho;
            this.escuro = escuro;
            this.claro = claro;
        }

        public void Draw(Graphics graphics, bool[,] matrix)
        {
            int largura = matrix.GetLength(0);
            DrawingSize medida = tamanho.GetSize(largura);
            graphics.FillRectangle(claro, 0, 0, medida.CodeWidth, medida.CodeWidth);
            for (int linha = 0; linha < largura; linha++)
                for (int coluna = 0; coluna < largura; coluna++)
                    if (matrix[linha, coluna])
                        graphics.FillRectangle(escuro, coluna * medida.ModuleSize, linha * medida.ModuleSize, medida.ModuleSize, medida.ModuleSize);
        }
    }

    /// <summary>
    /// The whole code, quiet zone included, fills a square of a fixed side in pixels.
    /// </summary>
    internal class FixedCodeSize : ISizeCalculation
    {
        private readonly int codeWidth;

        public FixedCodeSize(int codeWidth)
        {
            this.codeWidth = codeWidth;
        }

        public DrawingSize GetSize(int matrixWidth)
        {
            return new DrawingSize(matrixWidth == 0 ? 0 : (float)codeWidth / matrixWidth, codeWidth);
        }
    }

    internal class DrawingSize
    {
        public float ModuleSize { get; private set; }
        public int CodeWidth { get; private set; }

        public DrawingSize(float moduleSize, int codeWidth)
        {
            ModuleSize = moduleSize;
            CodeWidth = codeWidth;
        }
    }
}
