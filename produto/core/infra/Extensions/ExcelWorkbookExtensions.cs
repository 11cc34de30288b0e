using System.Collections.Generic;
using OfficeOpenXml;

namespace br.ixvanor.produto.core.infra.Extensions
{
    public static class ExcelWorkbookExtensions
    {
        /// <summary>
        /// Adds the given number of copies of a worksheet (1-based index) to the workbook and
        /// returns the source worksheet followed by its copies.
        /// </summary>
        public static List<ExcelWorksheet> ReplicaAba(this ExcelWorkbook workbook, int copias, int indiceAba = 1)
        {
            var origem = workbook.Worksheets[indiceAba];
            var abas = new List<ExcelWorksheet> { origem };
            for (var copia = 1; copia <= copias; copia++)
            {
                abas.Add(workbook.Worksheets.Add($"{origem.Name} ({copia + 1})", origem));
            }

            return abas;
        }
    }
}
