using System;
using System.Drawing;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    /// <summary>
    /// A new workbook with one sheet, numbered from 0, written row after row.
    /// </summary>
    public class ExportadorExcel : IDisposable
    {
        private readonly ExcelPackage _package;

        public ExportadorExcel()
        {
            _package = new ExcelPackage();
            _package.Compatibility.IsWorksheets1Based = false;
            _package.Workbook.Worksheets.Add("Planilha1");
        }

        public ExcelWorkbook Workbook => _package.Workbook;

        /// <summary>
        /// Writes the values on the row after the last used one, with borders when asked, and
        /// returns the number of characters written.
        /// </summary>
        public int WriteRow(ExcelWorksheet worksheet, string[] valores, bool comBordas = true)
        {
            var linha = (worksheet.Dimension?.End.Row ?? 0) + 1;
            for (var coluna = 1; coluna <= valores.Length; coluna++)
            {
                worksheet.Cells[linha, coluna].Value = valores[coluna - 1];
            }

            if (comBordas && valores.Length > 0)
            {
                var celulas = worksheet.Cells[linha, 1, linha, valores.Length].Style.Border;
                celulas.Top.Style = celulas.Bottom.Style = celulas.Left.Style = celulas.Right.Style = ExcelBorderStyle.Thin;
            }

            return valores.Sum(valor => valor?.Length ?? 0);
        }

        /// <summary>
        /// Places the image at the top of the given column and returns the column after it.
        /// </summary>
        public int AddImage(Stream imagem, ExcelWorksheet worksheet, int coluna)
        {
            var figura = worksheet.Drawings.AddPicture($"imagem{worksheet.Drawings.Count}", Image.FromStream(imagem));
            figura.SetPosition(0, 0, coluna - 1, 0);
            return coluna + 1;
        }

        public void WriteText(ExcelWorksheet worksheet, string texto, int coluna)
        {
            worksheet.Cells[1, coluna].Value = texto;
        }

        public void RemoveSheet(int indice)
        {
            _package.Workbook.Worksheets.Delete(indice);
        }

        public byte[] GetAsByteArray()
        {
            return _package.GetAsByteArray();
        }

        public void Dispose()
        {
            _package.Dispose();
        }
    }
}
