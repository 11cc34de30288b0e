using System.Data;
using OfficeOpenXml;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    /// <summary>
    /// Writes the rows of a custom report, under their column names, to a worksheet.
    /// </summary>
    public class ServicoRelatorioScriptExcel
    {
        public byte[] GerarExcel(DataTable dados)
        {
            using (var pacote = new ExcelPackage())
            {
                var planilha = pacote.Workbook.Worksheets.Add("Relatorio");
                planilha.Cells["A1"].LoadFromDataTable(dados, true);
                return pacote.GetAsByteArray();
            }
        }
    }
}
