using System.Drawing;
using System.Drawing.Drawing2D;

namespace br.ixvanor.produto.core.infra.Extensions
{
    public static class ImageExtensions
    {
        /// <summary>
        /// Returns a copy of the image drawn at the given size. The copy keeps the source's
        /// resolution: under Mono a bitmap made in memory reports 0 dpi, and EPPlus's AddPicture
        /// then never returns.
        /// </summary>
        public static Image Redimensionar(this Image imagem, int largura, int altura)
        {
            var redimensionada = new Bitmap(largura, altura);
            redimensionada.SetResolution(imagem.HorizontalResolution > 0 ? imagem.HorizontalResolution : 96,
                imagem.VerticalResolution > 0 ? imagem.VerticalResolution : 96);

            using (var grafico = Graphics.FromImage(redimensionada))
            {
                grafico.InterpolationMode = InterpolationMode.HighQualityBicubic;
                grafico.DrawImage(imagem, 0, 0, largura, altura);
            }

            return redimensionada;
        }
    }
}
