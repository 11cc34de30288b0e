/*
 * Builds the Excel export of pending trail requests from a template workbook. Exportar first sets
 * the language, resolves the client logo from the logged user's company theme and loads the report
 * rows. It then fills the first worksheet inside the ExcelReport callback: PreencherCabecalho
 * writes the issue timestamp and places the logo, and PreencherListagem writes the rows from A5
 * down. _idiomaCorrente is shared state read by ObterResource and by the organ cache, so it must
 * be set before those steps run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using OfficeOpenXml;
using System.Drawing;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarTrilhaSolicitacao : Interfaces.IExportarTrilhaSolicitacao
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoRelatoriosTrilha _servicoRelatoriosTrilha;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private IIdioma _idiomaCorrente;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        internal class ServicoSolicitacoes
        {
            /// <summary>
            /// Header cell addresses; PreencherCabecalho writes the issue timestamp to A3 through
            /// DataRelatorio.
            /// </summary>
            public const string Titulo = "A1";
            public const string DataRelatorio = "A3";
            public const string FiltroPlanoTreinamento = "A4";
        }

        private class ExportarTrilhaSolicitacaoConstantes
        {
            public const string DataRelatorio = "N1";
            public const string Titulo = "D1";
            /// <summary>
            /// Top-left cell where PreencherListagem loads the data rows.
            /// </summary>
            public const string Listagem = "A5";
        }

        public ServicoExportarTrilhaSolicitacao(IRepositorioGlobalizationResources repositorioGlobalizationResources, IServicoRelatoriosTrilha servicoRelatoriosTrilha, IRepositorioUsuario repositorioUsuario, IRepositorioIdioma repositorioIdioma, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoRelatoriosTrilha = servicoRelatoriosTrilha;
            _repositorioUsuario = repositorioUsuario;
            _repositorioIdioma = repositorioIdioma;
            // Initial language for the instance; Exportar overwrites it with the requested
            // language on each call.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltroRelatorioSolicitacoesTrilhasDTO filtros, int idIdioma)
        {
            // Falls back to the current language when idIdioma matches none. This must run before
            // ObterResource and the cache read _idiomaCorrente.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterIdiomaCorrente();
            // Posicao or its Empresa may be null, giving a null theme.
            var temaCliente = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(temaCliente, eTipoProjetoLogoCliente.Lms);
            var pathArquivoTemplate = Configuracoes.TemplateSolicitacoesPendenteTrilha;
            // Materialized with ToList, so the rows are read once, before the workbook callback
            // runs.
            var solicitacoes = _servicoRelatoriosTrilha.ObterRelatorioSolicitacoesPendente(filtros, idIdioma).ToList();

            return ExcelReport.GenerateReport(pathArquivoTemplate, workbook =>
            {
                var worksheet = workbook.Worksheets[1];

                this.PreencherCabecalho(worksheet, logoCliente);
                this.PreencherListagem(worksheet, solicitacoes);
                // The logo is disposed only after both fill steps, because PreencherCabecalho
                // resizes it.
                logoCliente.Dispose();
            });
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            worksheet.SetValue(ServicoSolicitacoes.DataRelatorio, $"{this.ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToString("dd/MM/yyyy HH:mm")}");

            // Works on a resized 255×88 copy, which is disposed right after AddPicture; the
            // original logo is disposed by Exportar.
            var logoClienteImage = logoCliente.Redimensionar(255, 88);
            var logoExcel = worksheet.Drawings.AddPicture("logoCliente", logoClienteImage);
            // EPPlus SetPosition takes zero-based row and column, so the picture sits at the top
            // of column B.
            logoExcel.SetPosition( 0, 1);
            logoClienteImage.Dispose();
        }

        private void PreencherListagem(ExcelWorksheet worksheet, List<br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha.IRelatorioSolicitacoesPendenteTrilhas> dados)
        {
            // The column count comes from the template's used range. The template must therefore
            // span at least 24 columns, or Rows.Add rejects the 24-value array.
            var colunasLength = worksheet.Dimension.End.Column;
            var dataTable = new DataTable();

            for (int i = 0; i < colunasLength; i++)
            {
                // Columns past index 23 (beyond the 24 values of a row) are typed int.
                dataTable.Columns.Add($"Coluna_{i}", i > 23 ? typeof(int) : typeof(string));
            }

            // Null user ids become 0 both here and in the per-row lookup, so those rows share one
            // cache key. Distinct gives the cache one entry per user.
            var idsUsuarios = dados.Select(item => item.IdUsuario ?? 0).Distinct().ToList();

            var cacheOrgaoResponsavel = new CacheOrgaoResponsavel(_idiomaCorrente.Id, idsUsuarios);

            foreach (var item in dados)
            {
                // The 24 values must follow the template's column order. Dates are written as
                // dd/MM/yyyy text, and the level is prefixed with "Nível ", so level 2 becomes
                // "Nível 2".
                var rowData = new List<object> { item.Id, item.Titulo, item.Descricao, item.QuantidadeNivelAprovacao, item.DocumentoTipo, item.Documento, item.Nome, item.Status,
                    item.Matricula, item.Empresa, item.CentroCusto, item.Departamento, item.Cargo, item.NiveDeCargo, item.Unidade, item.Pais, item.DataSolicitacao.ToString("dd/MM/yyyy"),
                    item.DataPrazoAprovacao.ToString("dd/MM/yyyy"), cacheOrgaoResponsavel.ObtenhaOrgaoResponsavel(item.IdUsuario ?? 0), item.NomeAprovador, item.documentoTipoAprovador,
                    item.documentoAprovador, item.EmailAprovador, "Nível " + item.NivelAprovador
                };

                dataTable.Rows.Add(rowData.ToArray());
            }

            // With no data, one empty row is added, so the sheet gets a blank row at A5.
            if (!dados.Any()) dataTable.Rows.Add();

            // With false, no header row is written, so the template's own headers above A5 stay as
            // they are.
            worksheet.Cells[ExportarTrilhaSolicitacaoConstantes.Listagem].LoadFromDataTable(dataTable, false);
        }

        private string ObterResource(string resourceName)
        {
            // Looks up the resource text by name for the current language's Sigla, so Exportar
            // must have set _idiomaCorrente first.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }
    }
}
