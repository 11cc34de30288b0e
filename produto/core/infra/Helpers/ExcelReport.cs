using System;
using System.IO;
using OfficeOpenXml;

namespace br.ixvanor.produto.core.infra.Helpers
{
    /// <summary>
    /// Opens an Excel template, lets the caller fill its workbook and returns the resulting file.
    /// </summary>
    public static class ExcelReport
    {
        public static byte[] GenerateReport(string templatePath, Action<ExcelWorkbook> fill)
        {
            using (var template = File.OpenRead(templatePath))
            using (var package = new ExcelPackage(template))
            {
                fill(package.Workbook);
                return package.GetAsByteArray();
            }
        }
    }
}
