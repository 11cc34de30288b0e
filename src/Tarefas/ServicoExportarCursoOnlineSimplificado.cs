/*
 * Builds an Excel workbook of online-course enrollments from a template. Exportar picks the report
 * language, fetches the logo for the user's company, extends the end-date filter to the end of
 * that day, queries the rows from the repository, and passes a fill callback to
 * ExcelReport.GenerateReport. The callback writes the translated title, issue date and logo into
 * the header cells. It then turns each record into a string row, with the status translated, the
 * grade hidden unless the course was completed, and dates as day/month/year, and loads these rows
 * from A6. The language and the filters are kept in instance fields that each Exportar call
 * overwrites before the helpers read them.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarCursoOnlineSimplificado : IExportarCursoOnlineSimplificado
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioRelatorioCursoOnlineSimplificado _repositorioCursoOnlineSimplificado;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// Replaced at each Exportar call by the caller's filters, after their DataFim has already
        /// been extended.
        /// </summary>
        private FiltrosRelatorioCursoOnlineSimplificadoDTO _filtros;
        /// <summary>
        /// Language read by ObterResource. Each Exportar call replaces it with the requested
        /// language or, if that id yields null, the repository's first language.
        /// </summary>
        private IIdioma _idiomaCorrente;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarCursoOnlineSimplificado(IRepositorioGlobalizationResources repositorioGlobalizationResources, IRepositorioIdioma repositorioIdioma, 
            IRepositorioRelatorioCursoOnlineSimplificado repositorioRelatorioCursoOnlineSimplificado, IRepositorioUsuario repositorioUsuario,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioIdioma = repositorioIdioma;
            _repositorioCursoOnlineSimplificado = repositorioRelatorioCursoOnlineSimplificado;
            _repositorioUsuario = repositorioUsuario;
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioCursoOnlineSimplificadoDTO filtros, int Idusuario, int idIdioma)
        {
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            var usuario = _repositorioUsuario.ObterPorId(Idusuario);

            // Null-conditional access means a user with no position or no company passes null as
            // the theme name to the logo service.
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(usuario.Posicao
                                                                                          ?.Empresa?.NomeTema,
                                                                                  eTipoProjetoLogoCliente
                                                                                     .CURSO_ONLINE);
            var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplateCursoOnlineSimplificado);
            // Moves an end date given at midnight to 23:59:59 of the same day, so records from the
            // whole last day fall inside the range. The caller's filtros object is changed in
            // place.
            if (filtros.DataFim != null)
                filtros.DataFim = filtros.DataFim.Value.AddHours(23).AddMinutes(59).AddSeconds(59);

            // Only the exact string "Conclusao" selects 1. Any other value, including null,
            // selects 0, and that number goes to the query along with the filters.
            var tipoData = filtros.Periodo == "Conclusao" ? 1 : 0;

            _filtros = filtros;
            var dashConsolidado = _repositorioCursoOnlineSimplificado.ObterDadosViaProcedure(_filtros, tipoData);

            // GenerateReport receives the template path and this fill callback, and its result is
            // the returned byte array. The records are materialized inside the callback.
            return ExcelReport.GenerateReport(caminhoTemplate, (workbook) =>
            {
                var worksheet = workbook.Worksheets[1];
                var dados = dashConsolidado.ToList();
                PreencherCabecalho(worksheet, logoCliente);
                PreencherListagem(worksheet, dados);
            });
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            worksheet.SetValue(ExportarCursoOnlineSimplificadoConstantes.Titulo, ObterResource("tituloTemplateRelatorioParticipacaoCursoOnline"));
            worksheet.SetValue(ExportarCursoOnlineSimplificadoConstantes.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            // The top offset is 44 pixels minus half the resized height, which centers the logo on
            // pixel 44. An 88-pixel-high image starts at 0, and a 60-pixel-high one starts at 14.
            // The left offset is 1 pixel.
            var img = logoCliente.Redimensionar(255, 88);
            worksheet.Drawings.AddPicture("logoCliente", img).SetPosition(44 - img.Height / 2, 1);
        }

        /// <summary>
        /// Collects every record as an object array in a DataTable, then writes the whole table to
        /// the sheet in one load at the Listagem cell.
        /// </summary>
        private void PreencherListagem(ExcelWorksheet worksheet, List<br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline.RelatorioCursoOnlineSimplificado> dados)
        {
            // The table gets one string column per column in the template's used range. The
            // template must therefore span at least the 19 values each row supplies, because
            // DataTable.Rows.Add rejects an array longer than the column count.
            var totalColumnsExcel = worksheet.Dimension.End.Column;
            var table = new DataTable();
            for (int i = 0; i < totalColumnsExcel; i++)
            {
                table.Columns.Add($"Coluna_{i}", typeof(string));
            }
            foreach (var dado in dados)
            {
                var row = new List<Object>();
                // The grade is shown only for CONCLUIDO or CONCLUIDOCOMPENDENCIAS. For any other
                // status the cell is left empty.
                var nota = dado.Nota;
                if (dado.Status != CursoOnlineAlunoStatus.CONCLUIDO.ToString() &&
                    dado.Status != CursoOnlineAlunoStatus.CONCLUIDOCOMPENDENCIAS.ToString())
                    nota = null;

                string dataFim;
                string dataInicio;
                string dataInscricao;

                string diaInscricao = "";
                string mesInscricao = "";
                string anoInscricao = "";
                dataInscricao = "";

                string diaInicio = "";
                string mesInicio = "";
                string anoInicio = "";
                dataInicio = "";

                string diaFim = "";
                string mesFim = "";
                string anoFim = "";
                dataFim = "";

                // Each date is built as day/month/year using the formats "##" and "####", which
                // add no leading zeros, so day 5 of month 3 renders as 5/3/ followed by the year.
                // A missing date leaves an empty string.
                if (dado.DataInscricao != null)
                {
                    diaInscricao = dado.DataInscricao.HasValue ? dado.DataInscricao.Value.Day.ToString("##") : null;
                    mesInscricao = dado.DataInscricao.HasValue ? dado.DataInscricao.Value.Month.ToString("##") : null;
                    anoInscricao = dado.DataInscricao.HasValue ? dado.DataInscricao.Value.Year.ToString("####") : null;
                    dataInscricao = diaInscricao + "/" + mesInscricao + "/" + anoInscricao;
                }
                if (dado.DataInicio != null)
                {
                    diaInicio = dado.DataInicio.HasValue ? dado.DataInicio.Value.Day.ToString("##") : null;
                    mesInicio = dado.DataInicio.HasValue ? dado.DataInicio.Value.Month.ToString("##") : null;
                    anoInicio = dado.DataInicio.HasValue ? dado.DataInicio.Value.Year.ToString("####") : null;
                    dataInicio = diaInicio + "/" + mesInicio + "/" + anoInicio;
                }
                if (dado.DataFim != null)
                {
                    diaFim = dado.DataFim.HasValue ? dado.DataFim.Value.Day.ToString("##") : null;
                    mesFim = dado.DataFim.HasValue ? dado.DataFim.Value.Month.ToString("##") : null;
                    anoFim = dado.DataFim.HasValue ? dado.DataFim.Value.Year.ToString("####") : null;
                    dataFim = diaFim + "/" + mesFim + "/" + anoFim;
                }
                // The order must follow the template columns A to S from the Listagem cell: person
                // and organization fields, course, class and round, translated status, grade, the
                // three dates and the note.
                row.AddRange(new object[]{
                    dado.Nome,     
                    dado.Email,
                    dado.Documento,
                    dado.Matricula,
                    dado.Empresa,
                    dado.CentroCusto,
                    dado.Departamento,
                    dado.Cargo,
                    dado.Unidade,
                    dado.OrgaoResponsavel,
                    dado.Curso,
                    dado.Turma,
                    dado.Rodada,
                    ObterStatus(dado.Status),
                    nota,
                    dado.DataInscricao != null ? dataInscricao: "",
                    dado.DataInicio != null ? dataInicio : "",
                    dado.DataFim != null ? dataFim : "",
                    dado.Observacao
                 });
                table.Rows.Add(row.ToArray());
            }
            // With no records, one blank row is added so the load still writes a row.
            if (!dados.Any())
                table.Rows.Add();

            // Passing false loads no header row, so the data starts at A6 itself.
            worksheet.Cells[ExportarCursoOnlineSimplificadoConstantes.Listagem].LoadFromDataTable(table, false);
        }
        /// <summary>
        /// Looks up the text for the resource name in _idiomaCorrente.Sigla. It gives the requested
        /// language only after Exportar has set that field.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        /// <summary>
        /// Maps the status code to a Portuguese label without regard to case. Any unknown code
        /// yields an empty string.
        /// </summary>
        private string ObterStatus(string status)
        {
            switch (status.ToUpper())
            {
                case "AINICIAR": return "A iniciar";
                case "CONCLUIDO": return "Concluído";
                case "EMANDAMENTO": return "Em andamento";
                case "CONCLUIDOCOMPENDENCIAS": return "Concluído com pendências";
                case "REPROVADO": return "Reprovado";
                default: return "";
            }
        }

        /// <summary>
        /// Fixed cell addresses in the template: the title goes to B1, the issue date to L1, and
        /// the listing starts at A6.
        /// </summary>
        internal class ExportarCursoOnlineSimplificadoConstantes
        {
            public const string DataRelatorio = "L1";

            public const string Titulo = "B1";

            public const string Listagem = "A6";

        }
    }
}
