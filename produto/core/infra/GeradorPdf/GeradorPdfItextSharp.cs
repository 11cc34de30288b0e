/*
 * Wraps the iTextSharp calls that build PDF pieces: an A4 document, fonts by family, size and
 * weight, colours from hex, paragraphs, phrases, and borderless or boxed table cells. Each call
 * returns a new object, and the class keeps no state.
 */
using System;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace br.ixvanor.produto.core.infra.GeradorPdf
{
    /// <summary>
    /// Builds the iTextSharp document, fonts, texts and cells the PDF exports are made of.
    /// </summary>
    public class GeradorPdfItextSharp
    {
        public Document InicializeDocumento()
        {
            return new Document(PageSize.A4);
        }

        public Font ObtenhaFontePersonalizada(string familia, int tamanho, bool negrito)
        {
            return FontFactory.GetFont(familia, tamanho, negrito ? Font.BOLD : Font.NORMAL);
        }

        /// <summary>
        /// Converts a colour written as "#rrggbb".
        /// </summary>
        public BaseColor ConverteHexParaBaseColor(string hexadecimal)
        {
            // The leading '#' is optional. The next six characters are read as red, green and blue
            // pairs in base 16, so "#1A2B3C" gives 26, 43, 60. Fewer than six characters make
            // Substring throw.
            var cor = hexadecimal.TrimStart('#');
            return new BaseColor(Convert.ToInt32(cor.Substring(0, 2), 16), Convert.ToInt32(cor.Substring(2, 2), 16), Convert.ToInt32(cor.Substring(4, 2), 16));
        }

        public Paragraph ObtenhaParagrafo(string texto, Font fonte)
        {
            return new Paragraph(texto, fonte);
        }

        public Phrase ObtenhaFrase(string texto, Font fonte)
        {
            return new Phrase(texto, fonte);
        }

        public PdfPCell ObtenhaCelula(Image imagem)
        {
            return new PdfPCell(imagem) { Border = Rectangle.NO_BORDER };
        }

        /// <summary>
        /// The background colour is optional and defaults to null.
        /// </summary>
        public PdfPCell ObtenhaCelula(PdfPTable tabela, BaseColor corDeFundo = null)
        {
            return new PdfPCell(tabela) { Border = Rectangle.NO_BORDER, BackgroundColor = corDeFundo };
        }

        public PdfPCell ObtenhaCelula(Phrase frase, BaseColor corDeFundo, bool comBorda)
        {
            return new PdfPCell(frase) { Border = comBorda ? Rectangle.BOX : Rectangle.NO_BORDER, BackgroundColor = corDeFundo };
        }
    }
}
