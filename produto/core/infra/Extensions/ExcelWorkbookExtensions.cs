using System.Collections.Generic;
using OfficeOpenXml;

namespace br.ixvanor.produto.core.infra.Extensions
{
    public static class ExcelWorkbookExtensions
    {
        /// <summary>
        /// Adds the given number of copies of a worksheet (1-based index) to the workbook and
        /// returns the source worksheet followed by its copies, named "Name (2)", "Name (3)"... or,
        /// given a name pattern, by the pattern with the copy's number (1, 2...) in its {0}.
        /// </summary>
        public static List<ExcelWorksheet> ReplicaAba(this ExcelWorkbook workbook, int copias, int indiceAba = 1, string padraoNome = null)
        {
            var origem = workbook.Worksheets[indiceAba];
            var abas = new List<ExcelWorksheet> { origem };
            for (var copia = 1; copia <= copias; copia++)
            {
                abas.Add(workbook.Worksheets.Add(padraoNome == null ? $"{origem.Name} ({copia + 1})" : string.Format(padraoNome, copia), origem));
            }

            return abas;
        }
    }
}
