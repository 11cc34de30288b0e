/*
 * Builds an Excel report as a byte array from a template file, filling the worksheet at index 1
 * with up to ten active users. Exportar resolves the paths and passes a callback to
 * ExcelReport.GenerateReport, and inside it the users are loaded before the header and listing are
 * written. The listing turns each user's Login, Matricula and Email into a DataTable row and loads
 * the table from A7 down.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using Status = br.ixvanor.produto.core.dominio.Core.ObjetosValor.UsuarioStatus;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarBaseTeste : IExportarBaseTeste
    {
        private readonly IRepositorioUsuario _repositorioUsuario;

        public ServicoExportarBaseTeste(IRepositorioUsuario repositorioUsuario)
        {
            _repositorioUsuario = repositorioUsuario;
        }

        public byte[] Exportar()
        {
            // GetFullPath resolves a relative configured path against the process's current
            // directory, not the executable's folder.
            var logoCliente = Path.GetFullPath(Configuracoes.LogoCliente);
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateExportarBaseTeste), workbook =>
            {
                var worksheet = workbook.Worksheets[1];
                var usuarios = ObterDadosConsolidados();

                PreencherCabecalho(worksheet, logoCliente);
                PreencherListagem(worksheet, usuarios);
            });
        }

        private List<dynamic> ObterDadosConsolidados()
        {
            // Take(10) caps the result at ten users, and ToList<dynamic> makes PreencherListagem
            // read Login, Matricula and Email by late binding, so a missing member fails only at
            // run time.
            return _repositorioUsuario.ObterTodosOndeLazy(u => u.Status == Status.Ativo).Take(10).ToList<dynamic>();
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, string logoCliente)
        {

        }

        private void PreencherListagem(ExcelWorksheet worksheet, List<dynamic> usuarios)
        {
            var data = new System.Data.DataTable();
            data.Columns.Add("LOGIN", typeof(string));
            data.Columns.Add("MATRICULA", typeof(string));
            data.Columns.Add("EMAIL", typeof(string));

            foreach (var usuario in usuarios)
            {
                data.Rows.Add(new object[]
                 {
                    usuario.Login,
                    usuario.Matricula,
                    usuario.Email
                });
            }

            if (!usuarios.Any())
            {
                // With no users the table still gets one empty row, so the listing area is written
                // blank and the bold cell lands at F8.
                data.Rows.Add();
            }

            // Passing false writes no header row, so the first user goes straight into row 7.
            worksheet.Cells[ExportarBaseTesteConstantes.Listagem].LoadFromDataTable(data, false);
            // Rows start at row 7, so the bold cell sits one row below the last data row, e.g. 3
            // users give F10.
            worksheet.Cells[$"F{data.Rows.Count + 7}"].Style.Font.Bold = true;
        }

        internal class ExportarBaseTesteConstantes
        {
            public const string Listagem = "A7";
        }
    }
}
