/*
 * Builds a detailed learning-path ("trilha") report as an Excel workbook and returns its bytes.
 * Exportar fixes the report language, loads the client logo, and picks a layout from the
 * "UsoFlagRelatorioTrilhaDetalhadoNovo" setting. The older layout fills one template sheet from
 * in-memory rows, inserting department-level columns as needed. The newer layout works on a
 * per-user copy of a second template, fills one sheet per CSV file produced by
 * ServicoExportarCSVRelTrilhaDetalhado, and deletes the temporary files afterwards. Every resource
 * lookup reads the shared _idiomaCorrente field, so Exportar must set it before any filling step
 * runs.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.aplicacao.Utilitarios;
using br.ixvanor.produto.lms.dominio.DTO;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas {
    /// <summary>
    /// Exportar is the only public entry point, and it is the one that sets the language every
    /// later step reads.
    /// </summary>
    public class ServicoExportarTrilhaDetalhada : IExportarTrilhaDetalhada {
        /// <summary>
        /// Cell addresses in the new template: J1 receives the issue-date text, A2 is the title
        /// area and A5 is the body area.
        /// </summary>
        private class ExportarRelatoriosDetalhadoConstante {
            public const string DataRelatorio = "J1";
            public const string Titulo = "A2";
            public const string Corpo = "A5";
            public const int ColunaInicialAvaliacao = 27;
        }

        /// <summary>
        /// Index of the worksheet that is filled in both templates; the new layout also replicates
        /// this tab and reads its column count from it.
        /// </summary>
        private const int TAB_SHEET_TRILHA_DETALHADA = 1;

        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly IServicoRelatoriosTrilha _servicoRelatoriosTrilha;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;
        private readonly IServicoDadosSensiveis _servicoDadosSensiveis;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        /// <summary>
        /// Language shared by all resource lookups and translated titles; Exportar replaces it on
        /// each call.
        /// </summary>
        private IIdioma _idiomaCorrente;
        /// <summary>
        /// File helper rooted at the process working directory; it copies templates, reads CSVs and
        /// removes per-user temporary folders.
        /// </summary>
        private ArquivosUtil _utilitarioDeArquivos;

        public ServicoExportarTrilhaDetalhada(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma,
            IRepositorioTrilha repositorioTrilha,
            IServicoRelatoriosTrilha servicoRelatoriosTrilha,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioConfiguracao repositorioConfiguracao,
            IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos,
            IServicoDadosSensiveis servicoDadosSensiveis,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente
            ) {
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _repositorioTrilha = repositorioTrilha;
            _servicoRelatoriosTrilha = servicoRelatoriosTrilha;
            _repositorioUsuario = repositorioUsuario;
            _repositorioConfiguracao = repositorioConfiguracao;
            // Default language, falling back to the current one; this only serves until Exportar
            // sets the language for a request.
            _idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterIdiomaCorrente();
            _utilitarioDeArquivos = new ArquivosUtil(Directory.GetCurrentDirectory());
            _servicoDadosSensiveis = servicoDadosSensiveis;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public byte[] Exportar(FiltroRelatorioTrilhasDTO filtros, int idIdioma) {
            // An unknown idIdioma falls back to the default language, so ObterResource always has
            // a culture code to look up.
            _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();
	        // The user record is used without a null check, but a missing position or company only
	        // makes tema null, which is then passed to the logo service.
	        var tema = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
	        var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(tema, eTipoProjetoLogoCliente.Logo2);
            var flagRelatorioTrilhaDetalhado = _repositorioConfiguracao.ObterConfiguracao("UsoFlagRelatorioTrilhaDetalhadoNovo");

            // Only the exact string "true" selects the new layout; "True" or any other value falls
            // through to the older one.
            if (flagRelatorioTrilhaDetalhado.Valor == "true") {
                return RetornarRelatorioDetalhadoNovo(filtros, logoCliente);
            }

            return RetornarRelatorioDetalhado(filtros, logoCliente);
        }

        private byte[] RetornarRelatorioDetalhado(FiltroRelatorioTrilhasDTO filtros, Image logoCliente) {
            var trilha = _repositorioTrilha.ObterPorId(filtros.IdTrilha);

            // The callback receives the workbook opened from the older template path and fills it;
            // the bytes that GenerateReport returns become the result.
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateRelatorioTrilhaDetalhado),
                (workbook) => {
                    var worksheet = workbook.Worksheets[TAB_SHEET_TRILHA_DETALHADA];

                    PreencherCabecalho(worksheet, trilha);
                    PreencherDados(worksheet, filtros);

                    // The logo is resized to fit a 255 by 94 box before being placed on the sheet.
                    var novaImage = logoCliente.Redimensionar(255, 94);

                    var excelImage = worksheet.Drawings.AddPicture("logoCliente", novaImage);
                    // SetPosition takes a pixel top and a pixel left, so the picture is centred on
                    // a 47-pixel line: a 94-pixel-high image starts at 0, a 60-pixel-high one at
                    // 17.
                    excelImage.SetPosition(47 - novaImage.Height / 2, 1);
                    // Both images are disposed here, so the logo passed in cannot be used again
                    // after this callback.
                    novaImage.Dispose();
                    logoCliente.Dispose();
                });
        }

        private void PreencherDados(ExcelWorksheet worksheet, FiltroRelatorioTrilhasDTO filtros) {
            var dados = _servicoRelatoriosTrilha.ObterUsuariosRelatorioDetalhado(filtros);

            // The number of department levels comes from the first row that has any levels; the
            // columns go in at sheet column 6, right after the five identity columns.
            if (dados.Any(x => x.DepartamentoNiveis.Any()))
                AdicionarColunasDepartamentoNivel(worksheet, dados.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 6, "#00B050");

            // The same first-match count sizes the dep_nivel_ columns of the table, so the table
            // and the inserted sheet columns stay aligned.
            int iteracoesDepartamentoNivel = dados.Any(x => x.DepartamentoNiveis.Any()) ? dados.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;

            var dataTable = new DataTable("Geral");

            // Column order here must match the sheet columns, because LoadFromDataTable writes by
            // position. With 3 levels, Cargo lands in column 9 (5 fixed columns plus 3 levels,
            // then 1).
            dataTable.Columns.Add("Matricula");
            dataTable.Columns.Add("Documento");
            dataTable.Columns.Add("Nome");
            dataTable.Columns.Add("Email");
            dataTable.Columns.Add("Empresa");

            for (int i = 0; i < iteracoesDepartamentoNivel; i++)
            {
	            // One column per level: with 2 levels the names are dep_nivel_0 and dep_nivel_1.
	            dataTable.Columns.Add("dep_nivel_" + i);
            }

            dataTable.Columns.Add("Cargo");
            dataTable.Columns.Add("Nivel");
            dataTable.Columns.Add("Unidade");
            dataTable.Columns.Add("Pais");
            dataTable.Columns.Add("Estado");
            dataTable.Columns.Add("Cidade");
            dataTable.Columns.Add("Situacao");
            dataTable.Columns.Add("DataAdmissao");
            dataTable.Columns.Add("FatorExposicao");
            dataTable.Columns.Add("VinculoTrilha");
            dataTable.Columns.Add("Inscricao");
            dataTable.Columns.Add("DocumentoLider");
            dataTable.Columns.Add("MatriculaLider");
            dataTable.Columns.Add("NomeLider");
            dataTable.Columns.Add("EmailLider");
            dataTable.Columns.Add("Subtrilha");
            dataTable.Columns.Add("TipoConteudo");
            dataTable.Columns.Add("TituloConteudo");
            dataTable.Columns.Add("GrupoConteudo");
            dataTable.Columns.Add("PreRequisito");
            dataTable.Columns.Add("MandatorioExtra");
            dataTable.Columns.Add("Status");
            // Nota, Prazo and DiasRestantes are typed as Int32, so they are written as numbers
            // rather than text.
            dataTable.Columns.Add("Nota", typeof(Int32));
            dataTable.Columns.Add("Prazo", typeof(Int32));
            dataTable.Columns.Add("DiasRestantes", typeof(Int32));
            dataTable.Columns.Add("Observacoes");
            dataTable.Columns.Add("AvaliacaoPre");
            dataTable.Columns.Add("AvaliacaoPos");
            dataTable.Columns.Add("Pesquisas");

            // A single rejection-reason cache covers all online-course rows; a null content id
            // becomes 0.
            var cacheMotivo = new CacheMotivoReprovacao(dados.Where(itemRel => itemRel.TipoConteudoTrilha == "CursoOnline").Select(itemRel => itemRel.IdTrilhaConteudo ?? 0));
            // Distinct user ids seed the cache that supplies FatorExposicao, so each user is
            // queried once rather than once per row.
            var idsUsuarios = dados.Select(item => item.IdUsuario).Distinct().ToList();
            var cacheOrgaoResp = new CacheOrgaoResponsavel(_idiomaCorrente.Id, idsUsuarios);

            foreach (var item in dados) {
                var row = dataTable.NewRow();

                row["Matricula"] = item.Matricula;
                row["Documento"] = item.Documento;
                row["Nome"] = item.Nome;
                row["Email"] = item.Email;
                row["Empresa"] = item.Empresa;

                // A row with fewer levels than the column count gets empty strings for the missing
                // levels, and a row with more has its extra levels dropped.
                int i = 0;
                for (; i < iteracoesDepartamentoNivel; i++) {
                    if (!item.DepartamentoNiveis.Any() || item.DepartamentoNiveis.Count() <= i)
                        row["dep_nivel_" + i] = "";
                    else if (item.DepartamentoNiveis[i] == "null")
                        row["dep_nivel_" + i] = "";
                    else
                        row["dep_nivel_" + i] = item.DepartamentoNiveis[i];
                }

                row["Cargo"] = item.Cargo;
                row["Nivel"] = item.Nivel;
                row["Unidade"] = item.Unidade;
                row["Pais"] = item.Pais;
                row["Estado"] = item.Estado;
                row["Cidade"] = item.Cidade;
                row["Situacao"] = ObterResource(item.Situacao);
                // ToShortDateString formats with the current thread culture, not with the report
                // language.
                row["DataAdmissao"] = item.DataAdmissao.ToShortDateString();
                row["FatorExposicao"] = cacheOrgaoResp.ObtenhaOrgaoResponsavel(item.IdUsuario);
                // The link to the path is shown as the translated "atual" or "historico" text.
                row["VinculoTrilha"] = item.VinculoTrilhaAtual ? ObterResource("atual") : ObterResource("historico");
                row["Inscricao"] = item.Inscricao.ToShortDateString();
                row["DocumentoLider"] = item.LiderDocumento;
                row["MatriculaLider"] = item.LiderMatricula;
                row["NomeLider"] = item.LiderNome;
                row["EmailLider"] = item.LiderEmail;
                row["Subtrilha"] = item.Subtrilha;
                row["TipoConteudo"] = ObterResource(item.TipoConteudoTrilha);
                row["TituloConteudo"] = item.TituloConteudo;
                row["PreRequisito"] = item.Requisito;
                // This label is a fixed Portuguese literal and does not come from a resource.
                row["MandatorioExtra"] = item.Mandatorio ? "Mandatório" : "Extra";
                row["Status"] = ObterResource(item.StatusConteudo);
                // A null value is written as 0, so a missing grade cannot be told apart from a
                // grade of zero.
                row["Nota"] = item.Nota ?? 0;
                row["Prazo"] = item.PrazoDeRealizacao ?? 0;
                row["DiasRestantes"] = item.DiasRestantes ?? 0;
                row["Observacoes"] = ObtenhaObservacoes(cacheMotivo, item.IdUsuario, item.TipoConteudoTrilha, item.IdTrilhaConteudo);
                // The dot is replaced by a comma before parsing as pt-BR, whose decimal separator is
                // the comma. For example, "7.5" becomes
                // "7,5" and is written as "7,50". Blank input gives an empty cell, and input that
                // still fails to parse gives the NA resource text.
                row["AvaliacaoPre"] = string.IsNullOrWhiteSpace(item.AvaliacaoPre) ? string.Empty : Decimal.TryParse(item.AvaliacaoPre.Replace(".", ","), System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("pt-BR"), out decimal avaliacaoPre) ? avaliacaoPre.ToString("F2") : ObterResource("NA");
                row["AvaliacaoPos"] = string.IsNullOrWhiteSpace(item.AvaliacaoPos) ? string.Empty : Decimal.TryParse(item.AvaliacaoPos.Replace(".", ","), System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("pt-BR"), out decimal avaliacaoPos) ? avaliacaoPos.ToString("F2") : ObterResource("NA");
                // The string form of Pesquisas is used as the resource name.
                row["Pesquisas"] = ObterResource(item.Pesquisas.ToString());

                dataTable.Rows.Add(row);
            }

            // This is an absolute column index applied after the department columns were inserted,
            // so it may target a different column than in the template.
            worksheet.Column(12).Width = 13;

            // With no rows the sheet keeps only the template and header cells.
            if (dataTable.Rows.Count > 0)
                worksheet.Cells["A7"].LoadFromDataTable(dataTable, false);
        }

        /// <summary>
        /// Returns the missed-deadline resource text only for online-course rows that have a
        /// content id and the ReprovadoPorPerderOPrazo reason; every other case gives an empty
        /// string.
        /// </summary>
        private string ObtenhaObservacoes(CacheMotivoReprovacao cacheMotivo, int idUsuario, string tipoConteudoTrilha, int? idTrilhaConteudo) {
            if (tipoConteudoTrilha != null && tipoConteudoTrilha.Equals("CursoOnline") && idTrilhaConteudo.HasValue) {
                var motivoReprovacao = cacheMotivo.ObtenhaMotivoReprovacao(idTrilhaConteudo.Value, idUsuario);

                if (motivoReprovacao.HasValue && motivoReprovacao == MotivoReprovacao.ReprovadoPorPerderOPrazo)
                    return ObterResource("ReprovadoPorPerderOPrazoDaTurma");
            }

            return string.Empty;
        }

        /// <summary>
        /// Inserts one column per department level at startColumn, moving the template's later
        /// columns right, then styles the new header cells so they match the frame.
        /// </summary>
        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, int startColumn, string corRGB) {
            var qtdColunasInseridas = departamentoNiveis.Count();

            // With startColumn 6 and 3 levels, the new columns are 6 to 8 (F to H) and the
            // template's old column 6 moves to 9.
            worksheet.InsertColumn(startColumn, qtdColunasInseridas);

            var backgroundColor = ColorTranslator.FromHtml(corRGB);

            // Rows 5 and 6 are the header band: bold white text, centred, on a solid fill of the
            // given colour.
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Font.Bold = true;
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Fill.BackgroundColor.SetColor(backgroundColor);
            worksheet.Cells[5, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Font.Color.SetColor(Color.White);

            // These medium borders on rows 2, 4, 5 and 6 continue the template's horizontal frame
            // lines across the inserted columns.
            worksheet.Cells[2, startColumn, 2, startColumn + qtdColunasInseridas - 1].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[2, startColumn, 2, startColumn + qtdColunasInseridas - 1].Style.Border.Top.Color.SetColor(Color.Black);

            worksheet.Cells[4, startColumn, 4, startColumn + qtdColunasInseridas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[4, startColumn, 4, startColumn + qtdColunasInseridas - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            worksheet.Cells[5, startColumn, 5, startColumn + qtdColunasInseridas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[5, startColumn, 5, startColumn + qtdColunasInseridas - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            worksheet.Cells[6, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[6, startColumn, 6, startColumn + qtdColunasInseridas - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            var initialDepColumn = startColumn;
            var inicio = 0;
            // Each new column gets a thin box on both header rows and a translated dep_nivel_<n>
            // title in row 6, counting n from 0.
            while (initialDepColumn < startColumn + qtdColunasInseridas) {
                worksheet.Cells[5, initialDepColumn].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.Cells[6, initialDepColumn].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.SetValue(6, initialDepColumn, ObterResource("dep_nivel_" + inicio));
                initialDepColumn++;
                inicio++;
            }
        }

        /// <summary>
        /// Writes the path title to B3 and the school title to B4, both in the current language,
        /// and the extraction date to R1.
        /// </summary>
        private void PreencherCabecalho(ExcelWorksheet worksheet, ITrilha trilha) {
            var tituloTrilha = trilha.Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).Titulo;
            var tituloEscola = trilha.TrilhaEscola.Traducoes.ObterTraducaoNoIdioma(_idiomaCorrente).Titulo;

            worksheet.SetValue(3, 2, tituloTrilha);
            worksheet.SetValue(4, 2, tituloEscola);
            // This label is a fixed Portuguese literal, and the date uses today's date in the
            // current thread culture.
            worksheet.SetValue(1, 18, string.Format("Relatório extraído em : {0}", DateTime.Today.ToShortDateString()));
        }

        /// <summary>
        /// Looks up a translated text by name and by the culture code of _idiomaCorrente, and
        /// returns its value without a null check on the record found.
        /// </summary>
        private string ObterResource(string resourceName) {
            var resource = _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla);

            return resource.ResourceValue;
        }

        private byte[] RetornarRelatorioDetalhadoNovo(FiltroRelatorioTrilhasDTO filtros, Image logoCliente) {
            try
            {
                // The new layout uses its own template path from configuration.
                var caminhoArquivoTemplate = Path.GetFullPath(Configuracoes.TemplateRelatorioTrilhaDetalhadoNew);

                // The template is copied into a temporary location for the logged-in user, so the
                // file is edited on the copy and not on the shared template.
                var novoTempDiretorioDestino = _utilitarioDeArquivos.ObtenhaCopiaDoTemplate(filtros.IdUsuarioLogado, "Relatorio_Detalhado_{0}.xlsx", caminhoArquivoTemplate);

                using (var excelPackage = new ExcelPackage(novoTempDiretorioDestino))
                {
                    var workbook = excelPackage.Workbook;
                    var worksheet = workbook.Worksheets[TAB_SHEET_TRILHA_DETALHADA];

                    PreencherCabecalhoNovo(worksheet, filtros.IdTrilha, logoCliente);
                    PreencherDadosDetalhadoNovo(workbook, filtros);

                    // The bytes are taken while the package is still open, before the finally
                    // block deletes the user's temporary folder.
                    return excelPackage.GetAsByteArray();
                }

            }catch(Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs on success and on failure alike, so the per-user temporary copy is removed
                // either way.
                _utilitarioDeArquivos.RemovaDiretorioDeArquivosTemporario(filtros.IdUsuarioLogado);
            }
        }

        private void PreencherCabecalhoNovo(ExcelWorksheet worksheet, int idTrilha, Image logoCliente)
        {
            // The path is loaded again here by id, because this layout does not receive the entity
            // from the caller.
            var trilha = _repositorioTrilha.ObterPorId(idTrilha);

            var tituloTrilha = trilha.Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).Titulo;
            var tituloEscola = trilha.TrilhaEscola.Traducoes.ObterTraducaoNoIdioma(_idiomaCorrente).Titulo;

            worksheet.SetValue("B3", tituloTrilha);
            worksheet.SetValue("B4", tituloEscola);
            // J1 gets the translated issue-date prefix followed by the current date in dd/MM/yyyy
            // form, which does not depend on culture.
            worksheet.SetValue(ExportarRelatoriosDetalhadoConstante.DataRelatorio, string.Format("{0} {1}", ObterResource("relatorioEmitidoEm"), DateTime.Now.ToString("dd/MM/yyyy")));
            // The box is 94 pixels high in the older layout and 88 here, so the logo is centred on
            // 44: an 88-pixel-high image starts at top 0.
            var novaImage = logoCliente.Redimensionar(255, 88);

            var excelImage = worksheet.Drawings.AddPicture("logoCliente", novaImage);
            excelImage.SetPosition(44 - novaImage.Height / 2, 1);
            novaImage.Dispose();
            logoCliente.Dispose();
        }

        private void PreencherDadosDetalhadoNovo(ExcelWorkbook workbook, FiltroRelatorioTrilhasDTO filtros)
        {
            // The caller's filter object is changed so that the CSV exporter uses the same
            // language as the header.
            filtros.IdIdioma = _idiomaCorrente.Id;

            var caminhoPastaDestinoGeracaoLayout = Directory.GetCurrentDirectory() + "\\" + "Layout_" + filtros.IdUsuarioLogado;
            // The CSV export writes into a Layout_<user id> folder under the working directory and
            // returns the paths of the files it created, one per sheet to fill.
            var arquivosCsv = new ServicoExportarCSVRelTrilhaDetalhado(filtros, caminhoPastaDestinoGeracaoLayout, _repositorioGlobalizationResources, _idiomaCorrente, _repositorioConfiguracao, _servicoDadosSensiveis).Exporte();

            // The original tab takes the first file, so only count minus 1 copies are needed: 3
            // CSV files give 2 copies and three tabs in total.
            var quantidadeCopias = arquivosCsv.Count - 1;

            var abasReplicadas = workbook.ReplicaAba(quantidadeCopias, TAB_SHEET_TRILHA_DETALHADA);

            // One reusable table is built with as many columns as the original tab's used range,
            // so every CSV is read into the same shape.
            var tabela = _utilitarioDeArquivos.ObtenhaDataTable(workbook.Worksheets[TAB_SHEET_TRILHA_DETALHADA].Dimension.End.Column);

            for (var i = 0; i < arquivosCsv.Count; i++)
            {
                var pathCsv = arquivosCsv[i];
                var currentAba = abasReplicadas[i];

                _utilitarioDeArquivos.CarregaCSVParaDataTable(pathCsv, tabela);

                // Each file's rows start at A7 on its own tab, below the template's header rows.
                currentAba.Cells["A7"].LoadFromDataTable(tabela, false);

                // Clear drops the rows but keeps the columns, so the next file starts from an
                // empty table of the same shape.
                tabela.Clear();
            }
        }
    }
}
