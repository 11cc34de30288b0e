/*
 * Builds an Excel workbook of CMS content participation from a template. Exportar picks the report
 * language, fetches the user's company logo, extends the end-date filter to the end of that day,
 * and reads the rows from the file repository. It then passes a fill callback to
 * ExcelReport.GenerateReport, which writes the title, issue date and logo into the header cells
 * and loads one string row per record starting at A5. The language and the filters are instance
 * fields that each Exportar call overwrites before the helpers use them.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.DTO;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.cms.dominio.Repositorios;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarParticipacaoConteudoCMS : IExportarParticipacaoConteudoCMS
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioArquivo _repositorioArquivo;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;
        private FiltrosRelatorioHistoricoCmsDTO _filtros;
        /// <summary>
        /// Replaced at each Exportar call by the requested language, or by the repository's first
        /// language if that id yields null. ObterResource reads this field.
        /// </summary>
        private IIdioma _idiomaCorrente;
        public ServicoExportarParticipacaoConteudoCMS(IRepositorioGlobalizationResources repositorioGlobalizationResources,
                                    IRepositorioIdioma repositorioIdioma, IRepositorioArquivo repositorioArquivo, IRepositorioUsuario repositorioUsuario,
                                    IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioIdioma = repositorioIdioma;
            _repositorioArquivo = repositorioArquivo;
            _repositorioUsuario = repositorioUsuario;
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltrosRelatorioHistoricoCmsDTO filtros, int Idusuario, int idIdioma)
        {
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            var usuario = _repositorioUsuario.ObterPorId(Idusuario);

            // Null-conditional access passes null as the theme name when the user has no position
            // or company. The logo type requested is CURSO_ONLINE.
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(usuario.Posicao
                                                                                          ?.Empresa?.NomeTema,
                                                                                  eTipoProjetoLogoCliente
                                                                                     .CURSO_ONLINE);
            var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplateConteudoCMSRodadas);
            // Moves a midnight end date to 23:59:59 of the same day, so the whole last day is
            // included. The caller's filtros object is changed in place.
            if (filtros.DataFim != null)
                filtros.DataFim = filtros.DataFim.Value.AddHours(23).AddMinutes(59).AddSeconds(59);

            _filtros = filtros;
            var dashConsolidado = _repositorioArquivo.ObterDadosDoRelatorio(_filtros);

            // GenerateReport receives the template path and this fill callback, and returns the
            // bytes handed back to the caller.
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
            worksheet.SetValue(ExportarParticipacaoConteudoCMS.Titulo, ObterResource("relatorioDeParticipacaoConteudoCMS"));
            worksheet.SetValue(ExportarParticipacaoConteudoCMS.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            var img = logoCliente.Redimensionar(255, 88);
            // Centers the resized logo on pixel 44 from the top, with a 1-pixel left offset. An
            // 88-pixel-high image gets offset 0, and a 40-pixel-high one gets 24.
            worksheet.Drawings.AddPicture("logoCliente", img).SetPosition(44 - img.Height / 2, 1);
        }

        private void PreencherListagem(ExcelWorksheet worksheet, List<RelatorioHistoricoCMSDTO> dados)
        {
            // The column count comes from the template's used range. It must be at least the 21
            // values each row supplies, or DataTable.Rows.Add throws.
            var totalColumnsExcel = worksheet.Dimension.End.Column;
            var table = new DataTable();
            for (int i = 0; i < totalColumnsExcel; i++)
            {
                table.Columns.Add($"Coluna_{i}", typeof(string));
            }

            foreach (var dado in dados)
            {
                var row = new List<Object>();
                
                // The order must match the template columns A to U: content fields, then version
                // data, then participant data. Nullable dates use DateTime.ToString(), so their
                // text follows the current culture's general format and includes the time. A
                // missing date becomes an empty string.
                row.AddRange(new object[]{
                    dado.IdConteudo,
                    dado.Titulo,
                    dado.Origem,
                    dado.CategoriaUnica,
                    dado.IdentificadorCliente,
                    dado.CargaHoraria,
                    dado.Versao,
                    dado.DataVersao.HasValue ? dado.DataVersao.Value.ToString() : "",
                    dado.DataUltimaAtualizacao.HasValue ? dado.DataUltimaAtualizacao.Value.ToString() : "",  
                    dado.Status, 
                    dado.Documento,
                    dado.Matricula,
                    dado.NomeCompleto,
                    dado.Email,
                    dado.Situacao,
                    dado.Empresa,
                    dado.CentroCusto,                    
                    dado.Unidade,
                    dado.Cargo,
                    dado.Sexo,
                    dado.DataAdmissao.HasValue ? dado.DataAdmissao.Value.ToString() : "",

                 });
                table.Rows.Add(row.ToArray());
            }
            // An empty result still loads one blank row into the listing.
            if (!dados.Any())
                table.Rows.Add();

            // Passing false loads no header row, so the data starts at A5 itself.
            worksheet.Cells[ExportarParticipacaoConteudoCMS.Listagem].LoadFromDataTable(table, false);
        }
        /// <summary>
        /// Looks up the text in _idiomaCorrente.Sigla. It gives the requested language only after
        /// Exportar has set that field.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        private string ObterStatus(string status)
        {
            switch (status.ToUpper())
            {
                case "AINICIAR": return "A iniciar";
                case "CONCLUIDO": return "Concluído";
                case "EMANDAMENTO": return "Em andamento";
                case "REPROVADO": return "Reprovado";
                default: return "";
            }
        }

        /// <summary>
        /// Template cell addresses: the title goes to B1, the issue date to L1, and the listing
        /// starts at A5, one row higher than in the online-course template.
        /// </summary>
        internal class ExportarParticipacaoConteudoCMS
        {
            public const string DataRelatorio = "L1";

            public const string Titulo = "B1";

            public const string Listagem = "A5";
            public const int ColunaInicialAtributoAdicional = 46;
            public const int ColunaFinalAtributoAdicional = 59;

        }
    }
}
