/*
 * Builds the consolidated track report as an Excel workbook and returns it as bytes. Exportar
 * picks the language, loads the client logo, and then reads the configuration value
 * "UsoFlagRelatorioConsolidadoNovo" to choose one of two paths. The newer path copies a template
 * into a per-user temporary area and writes the header. It then gets CSV files from
 * ServicoExportarCSVRelTrilhaConsolidado, inserts dynamic assessment columns, loads each CSV into
 * its own sheet, and deletes the temporary area. The older path fills another template through
 * ExcelReport.GenerateReport: ObterDadosConsolidados computes the column ranges, and the header
 * and data fills both read those ranges so titles and values line up. _idiomaCorrente is shared
 * state that Exportar sets and every text lookup reads.
 */
namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
    using br.ixvanor.produto.core.dominio.Core.DTO;
    using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
    using br.ixvanor.produto.core.dominio.Core.Extensions;
    using br.ixvanor.produto.core.dominio.Core.Infra;
    using br.ixvanor.produto.core.dominio.Core.Repositorios;
    using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
    using br.ixvanor.produto.core.dominio.Core.Servicos;
    using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
    using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
    using br.ixvanor.produto.core.infra;
    using br.ixvanor.produto.core.infra.Extensions;
    using br.ixvanor.produto.core.infra.Helpers;
    using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
    using br.ixvanor.produto.lms.aplicacao.Servicos;
    using br.ixvanor.produto.lms.aplicacao.Utilitarios;
    using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
    using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha;
    using br.ixvanor.produto.lms.dominio.Repositorios;
    using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
    using OfficeOpenXml;
    using OfficeOpenXml.Drawing;
    using OfficeOpenXml.Style;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;

    public class ServicoExportarTrilhaConsolidada : IExportarTrilhaConsolidada
    {
        /// <summary>
        /// Fixed positions in the templates: A1-style cell addresses for the date, title and body,
        /// plus the 1-based column where dynamic assessment columns are inserted.
        /// </summary>
        private class ExportarRelatoriosConsolidadosConstante
        {
            public const string DataRelatorio = "J1";
            public const string Titulo = "A2";
            public const string Corpo = "A5";
            /// <summary>
            /// Column 32 is AF. Inserting N columns here pushes template columns from AF onward N
            /// places to the right.
            /// </summary>
            public const int ColunaInicialAvaliacao = 32;
        }

        /// <summary>
        /// Carries the query results for the older layout together with the 1-based first and last
        /// column of each header group. ObterDadosConsolidados fills it once, and both
        /// PreencherCabecalhoConsolidado and PreencherDadosConsolidado read it, so the group titles
        /// and the data columns agree.
        /// </summary>
        private class DadosConsolidados
        {
            public FiltroRelatorioTrilhasDTO Filtros { get; set; }
            public lms.dominio.Entidades.Trilha Trilha { get; set; }
            public IEnumerable<IRelConsolidadoTrilhas> Relatorio { get; set; }
            public bool TemConteudoIndividual { get; set; }
            public int TotalSubTrilhas { get; set; }
            public int InicioUsuario { get; set; }
            public int FimUsuario { get; set; }
            public int InicioLider { get; set; }
            public int FimLider { get; set; }
            public int InicioAcompanhamento { get; set; }
            public int FimAcompanhamento { get; set; }
            public int InicioProgresso { get; set; }
            public int FimProgresso { get; set; }
            public int InicioAvaliacao { get; set; }
            public int FimAvaliacao { get; set; }
            public int AvaliacaoFinal { get; set; }
        }

        /// <summary>
        /// Index passed to Worksheets to reach the sheet that receives the report in both
        /// templates; the newer path also uses it to size the data table and to pick the sheet that
        /// gets the assessment columns.
        /// </summary>
        private const int TAB_SHEET_TRILHA_CONSOLIDADA = 1;

        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly IRepositorioRelConsolidadoTrilhas _repositorioRelConsolidadoTrilhas;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        private IServicoDadosSensiveis _servicoDadosSensiveis;
        /// <summary>
        /// Starts as the default language, or the current one when there is no default, and is
        /// replaced in Exportar. ObterResource and every translation lookup read it, so the
        /// language chosen there applies to all text in the report.
        /// </summary>
        private IIdioma _idiomaCorrente;
        /// <summary>
        /// Rooted at the process working directory; it copies the template, reads CSV files into a
        /// DataTable and removes the per-user temporary directory, all keyed by the logged user's
        /// id.
        /// </summary>
        private ArquivosUtil _utilitarioDeArquivos;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        /// <summary>
        /// 1-based column numbers of the older layout. Every column after _consolEmpresa is shifted
        /// right by the number of department level columns at runtime; for example, with 3 levels,
        /// Cargo moves from column 6 to 9 and Inscricao from 16 to 19.
        /// </summary>
        private readonly int _consolMatricula = 1;
        private readonly int _consolDocumento = 2;
        private readonly int _consolNome = 3;
        private readonly int _consolEmail = 4;
        private readonly int _consolEmpresa = 5;
        private readonly int _consolCargo = 6;
        private readonly int _consolNivel = 7;
        private readonly int _consolUnidade = 8;
        private readonly int _consolPais = 9;
        private readonly int _consolEstado = 10;
        private readonly int _consolCidade = 11;
        private readonly int _consolSituacao = 12;
        private readonly int _consolAdmissao = 13;
        private readonly int _consolFatorDeExposicao = 14;
        private readonly int _consolVinculoTrilha = 15;
        private readonly int _consolInscricao = 16;

        /// <summary>
        /// Leader block, placed right after the user block (columns 17–20 before the level shift).
        /// </summary>
        private readonly int _consolLiderDocumento = 17;
        private readonly int _consolLiderMatricula = 18;
        private readonly int _consolLiderNome = 19;
        private readonly int _consolLiderEmail = 20;

        /// <summary>
        /// Start of the track-follow-up block; the three totals below close it at column 25 before
        /// the level shift.
        /// </summary>
        private readonly int _consolStatus = 21;
        private readonly int _consolProgresso = 22;

        private readonly int _consolTotalConteudos = 23;
        private readonly int _consolTotalConcluido = 24;
        private readonly int _consolTotalPendente = 25;

        public ServicoExportarTrilhaConsolidada(
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma,
            IRepositorioTrilha repositorioTrilha,
            IRepositorioRelConsolidadoTrilhas repositorioRelConsolidadoTrilhas,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioConfiguracao repositorioConfiguracao,
            IServicoDadosSensiveis servicoDadosSensiveis,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _repositorioTrilha = repositorioTrilha;
            _repositorioRelConsolidadoTrilhas = repositorioRelConsolidadoTrilhas;
            _repositorioUsuario = repositorioUsuario;
            _repositorioConfiguracao = repositorioConfiguracao;
            // Gives the instance a language before any export runs. Exportar overwrites it with
            // the requested language.
            _idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterIdiomaCorrente();
            _utilitarioDeArquivos = new ArquivosUtil(Directory.GetCurrentDirectory());
            _servicoDadosSensiveis = servicoDadosSensiveis;
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Entry point. It fixes the language, fetches the logo for the logged user's company theme
        /// and dispatches to the newer or older report builder according to the configuration flag.
        /// Only the exact string "true" selects the newer builder.
        /// </summary>
        public byte[] Exportar(FiltroRelatorioTrilhasDTO filtros, Int32 idIdioma)
        {
            // The filter carries the language id so the repository queries downstream use the same
            // language as the headers.
            filtros.IdIdioma = idIdioma;
            // An unknown language id falls back to the default language.
            _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();
            // The theme name comes through the logged user's position and company. A missing
            // position or company yields null, and that null is passed on to the logo service.
            var codCliente = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
            // The using block disposes the logo after whichever builder returns. The builders only
            // dispose their resized copies, so the logo has a single owner here.
            using (var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(codCliente, eTipoProjetoLogoCliente.GeradorDeRelatorio))
                return _repositorioConfiguracao.ObterConfiguracao("UsoFlagRelatorioConsolidadoNovo").Valor == "true"
                    ? RetornarRelatorioConsolidadoNew(filtros, logoCliente)
                    : RetornarRelatorioConsolidado(filtros, logoCliente);
        }

        /// <summary>
        /// Newer builder. It works on a per-user copy of the template, writes the header, fills
        /// data from CSV exports and returns the serialized package. The finally block deletes the
        /// temporary directory whether filling succeeds or throws.
        /// </summary>
        private byte[] RetornarRelatorioConsolidadoNew(FiltroRelatorioTrilhasDTO filtros, Image logoCliente)
        {
            try
            {
                var caminhoTemplate = Path.GetFullPath(Configuracoes.TemplateRelatorioTrilhaConsolidadoNew);
                // The copy is named from the pattern with {0}, placed in the logged user's
                // temporary area, so the shared template file itself is never opened for writing.
                var conteudo = _utilitarioDeArquivos.ObtenhaCopiaDoTemplate(filtros.IdUsuarioLogado, "Relatorio_Consolidado_{0}.xlsx", caminhoTemplate);
                using (var pacote = new ExcelPackage(conteudo))
                {
                    var excelWorkbook = pacote.Workbook;
                    var worksheet = excelWorkbook.Worksheets[TAB_SHEET_TRILHA_CONSOLIDADA];

                    // The header is written on the first sheet before
                    // PreencherDadosConsolidadoNovo inserts columns and adds further sheets.
                    PreencherCabecalhoNovo(worksheet, filtros.IdTrilha, logoCliente);
                    PreencherDadosConsolidadoNovo(excelWorkbook, filtros);

                    // Serialized while the package is still open inside the using block.
                    return pacote.GetAsByteArray();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Cleanup keyed by the same user id as the template copy above.
                _utilitarioDeArquivos.RemovaDiretorioDeArquivosTemporario(filtros.IdUsuarioLogado);
            }
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, Int32 idTrilha, String logoCliente)
        {
            var nomeTrilha = _repositorioTrilha.ObterPorId(idTrilha).Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).Titulo;

            worksheet.SetValue(ExportarRelatoriosConsolidadosConstante.Titulo, nomeTrilha);

            worksheet.SetValue(ExportarRelatoriosConsolidadosConstante.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            var imagemLogo = Image.FromFile(logoCliente);
            var logoRedimensionado = imagemLogo.Redimensionar(255, 88);
            var sizeY = 44 - (logoRedimensionado.Height / 2);
            var logo = worksheet.Drawings.AddPicture("logoCliente", logoRedimensionado);
            logo.SetPosition(sizeY, 1);
            logoRedimensionado.Dispose();
            imagemLogo.Dispose();
        }

        /// <summary>
        /// Writes the track title in its translated form into B3 and the issue date into J1, then
        /// places the logo. The logo is resized with Redimensionar(255, 88) and centred vertically
        /// in an 88-pixel band: the top offset is 44 minus half the resized height. For example, a
        /// resized height of 60 gives a 14-pixel offset, and a height of 88 gives 0.
        /// </summary>
        private void PreencherCabecalhoNovo(ExcelWorksheet worksheet, Int32 idTrilha, Image logoCliente)
        {
            var nomeTrilha = _repositorioTrilha.ObterPorId(idTrilha).Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).Titulo;

            worksheet.SetValue("B3", nomeTrilha);

            worksheet.SetValue(ExportarRelatoriosConsolidadosConstante.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            var logoRedimensionado = logoCliente.Redimensionar(255, 88);
            var sizeY = 44 - (logoRedimensionado.Height / 2);
            var logo = worksheet.Drawings.AddPicture("logoCliente", logoRedimensionado);
            logo.SetPosition(sizeY, 1);
            // Only the resized copy is disposed; the original logo belongs to Exportar's using
            // block.
            logoRedimensionado.Dispose();
        }

        private void PreencherDados(ExcelWorksheet worksheet, FiltroRelatorioTrilhasDTO filtros)
        {
            var avaliacoes = _repositorioRelConsolidadoTrilhas.ObterQtdeRelatorioAvaliacoesDapper(filtros.IdTrilha, _idiomaCorrente.Id);
            var avaliacoesPorTrilha = _repositorioRelConsolidadoTrilhas.ObterRelatorioAvaliacoesDapper(filtros.IdTrilha);

            int colunas = worksheet.Dimension.End.Column;

            if (avaliacoes.Count() > 0)
            {
                var corFundoLinha34 = System.Drawing.ColorTranslator.FromHtml("#E26B0A");
                var pFinalAvaliacoes = ExportarRelatoriosConsolidadosConstante.ColunaInicialAvaliacao + avaliacoes.Count();
                var pColunaAvaliacoes = ExportarRelatoriosConsolidadosConstante.ColunaInicialAvaliacao;
                worksheet.InsertColumn(pColunaAvaliacoes, avaliacoes.Count());
                colunas = colunas + avaliacoes.Count();

                using (OfficeOpenXml.ExcelRange r = worksheet.Cells[3, pColunaAvaliacoes, 4, pFinalAvaliacoes])
                {
                    r.Style.Font.Bold = true;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    worksheet.Cells[4, pColunaAvaliacoes, 4, pFinalAvaliacoes].Style.Fill.PatternType = ExcelFillStyle.Solid;
                    worksheet.Cells[4, pColunaAvaliacoes, 4, pFinalAvaliacoes].Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                    r.Style.Fill.BackgroundColor.SetColor(corFundoLinha34);
                    r.Style.Font.Color.SetColor(Color.White);
                }

                var trilhaAvaliacao = avaliacoesPorTrilha.First();

                var colunaAtualAvaliacao = ExportarRelatoriosConsolidadosConstante.ColunaInicialAvaliacao;
                var z = 0;
                while (colunaAtualAvaliacao < pFinalAvaliacoes)
                {
                    worksheet.Cells[3, colunaAtualAvaliacao].Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                    worksheet.Cells[4, colunaAtualAvaliacao].Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                    worksheet.SetValue(4, colunaAtualAvaliacao, avaliacoes[z].Titulo.ToString());
                    colunaAtualAvaliacao++;
                    z++;
                }
            }

            List<TrilhaConsolidadaDTO> consolidado;
            DataTable dataTable = new DataTable();

            if (filtros.Fim != null)
            {
                filtros.Fim?.AddSeconds(86399);
            }

            consolidado = _repositorioRelConsolidadoTrilhas.ObterRelatorioDeTrilhaConsolidado(filtros).ToList();

            for (int i = 0; i < colunas; i++)
                dataTable.Columns.Add(string.Format("Coluna_{0}", i), typeof(string));

            foreach (var dado in consolidado)
            {
                var registro = new List<object>();

                registro.AddRange(new object[] {
                    dado.Matricula,
                    dado.Documento,
                    dado.Nome,
                    dado.Email ?? string.Empty,
                    dado.Empresa ?? string.Empty,
                    dado.Diretoria ?? string.Empty,
                    dado.Departamento ?? string.Empty,
                    dado.Cargo ?? string.Empty,
                    dado.NiveDeCargo ?? string.Empty,
                    dado.EmpresaUnidade ?? string.Empty,
                    dado.Pais ?? string.Empty,
                    dado.Estado ?? string.Empty,
                    dado.Cidade ?? string.Empty,
                    dado.Status ?? string.Empty,
                    dado.DataAdmissao?.ToShortDateString(),
                    dado.VinculoTrilha,
                    dado.Inscricao,
                    dado.DocumentoLider,
                    dado.MatriculaLider,
                    dado.NomeLider,
                    dado.EmailLider,
                    dado.StatusTrilha,
                    dado.Progresso,
                    dado.TotalConteudos,
                    dado.QuantidadeConcluido,
                    dado.QuantidadePendente});

                dataTable.Rows.Add(registro.ToArray());
            }

            if (dataTable.Rows.Count > 0)
            {
                worksheet.Cells[ExportarRelatoriosConsolidadosConstante.Corpo].LoadFromDataTable(dataTable, false);
            }

        }

        /// <summary>
        /// Older builder. ExcelReport.GenerateReport opens the template and runs the callback on
        /// the workbook. The callback computes the layout once, writes the headers and then the
        /// data with that same layout, and adds the logo.
        /// </summary>
        private byte[] RetornarRelatorioConsolidado(FiltroRelatorioTrilhasDTO filtros, Image logoCliente)
        {
            return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateRelatorioTrilhaConsolidado), (excelWorkbook) =>
            {
                var worksheet = excelWorkbook.Worksheets[TAB_SHEET_TRILHA_CONSOLIDADA];

                var dadosConsolidados = ObterDadosConsolidados(filtros);

                PreencherCabecalhoConsolidado(worksheet, dadosConsolidados);
                PreencherDadosConsolidado(worksheet, dadosConsolidados);

                // Same vertical centring as the newer header, but in a 94-pixel band: the offset
                // is 47 minus half the resized height.
                var logoRedimensionado = logoCliente.Redimensionar(255, 94);
                var sizeY = 47 - (logoRedimensionado.Height / 2);
                var logo = worksheet.Drawings.AddPicture("logoCliente", logoRedimensionado);
                logo.SetPosition(sizeY, 1);
                logoRedimensionado.Dispose();
            });
        }

        /// <summary>
        /// Draws one coloured group title. The text goes into the first cell of row linha, and the
        /// cells from colunaInicial to colunaFinal are merged when the span is wider than one
        /// column. The fill, white bold centred font and medium outer border cover both row linha
        /// and the column-title row below it. For example, the user group at row 5 from column 1 to
        /// 16 styles A5:P6.
        /// </summary>
        private static void PreencheTituloColuna(ExcelWorksheet worksheet, int linha, string texto, string rgbCor, int colunaInicial, int colunaFinal)
        {
            var corCelula = System.Drawing.ColorTranslator.FromHtml(rgbCor);
            worksheet.SetValue(
                linha,
                colunaInicial,
                texto
            );

            // Any exception raised while merging is caught and ignored, so the styling below still
            // runs.
            try
            {
                if (colunaFinal > colunaInicial)
                    using (ExcelRange r = worksheet.Cells[linha, colunaInicial, linha, colunaFinal])
                    {
                        r.Merge = true;
                    }
            }
            catch (Exception e)
            {
            }

            // The two-row range takes a single border around its outside, not one per cell.
            using (ExcelRange r = worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal])
            {
                r.Style.Font.Bold = true;
                r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                r.Style.Fill.PatternType = ExcelFillStyle.Solid;
                r.Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                r.Style.Fill.BackgroundColor.SetColor(corCelula);
                r.Style.Font.Color.SetColor(Color.White);
            }
        }

        /// <summary>
        /// Computes the older layout from the query results. Worked example with 2 level columns, 3
        /// sub-tracks and individual content. The user block spans 1–18, the leader block 19–22 and
        /// follow-up 23–27. Progress runs 28–30, plus 31 for individual content. Assessments run
        /// 32–37, plus 38–39 for individual content, and the final grade sits at 40.
        /// </summary>
        private DadosConsolidados ObterDadosConsolidados(FiltroRelatorioTrilhasDTO filtros)
        {
            var dadosConsolidados = new DadosConsolidados();
            dadosConsolidados.Filtros = filtros;
            dadosConsolidados.Trilha = _repositorioTrilha.ObterPorId(filtros.IdTrilha);
            dadosConsolidados.Relatorio = _repositorioRelConsolidadoTrilhas.ObterRelatorio(filtros);
            // True as soon as any row has a progress entry with no sub-track id; such entries get
            // their own "individual content" columns.
            dadosConsolidados.TemConteudoIndividual = dadosConsolidados.Relatorio.Any(r => r.Progresso.Any(p => !p.IdSubTrilha.HasValue));
            dadosConsolidados.TotalSubTrilhas = dadosConsolidados.Trilha.SubTrilhas.Count();

            // The level count comes from the first user who has any levels. Users with fewer
            // levels get empty cells in the data fill, and levels beyond this count are not
            // written.
            var maxColunasNivel =
                (dadosConsolidados.Relatorio.Any(x => x.Usuario.DepartamentoNiveisList.Any()))
                ? dadosConsolidados.Relatorio.First(x => x.Usuario.DepartamentoNiveisList.Any()).Usuario.DepartamentoNiveisList.Count()
                : 0;

            dadosConsolidados.InicioUsuario = _consolMatricula;
            dadosConsolidados.FimUsuario = _consolInscricao + maxColunasNivel;
            dadosConsolidados.InicioLider = _consolLiderDocumento + maxColunasNivel;
            dadosConsolidados.FimLider = _consolLiderEmail + maxColunasNivel;
            dadosConsolidados.InicioAcompanhamento = _consolStatus + maxColunasNivel;
            dadosConsolidados.FimAcompanhamento = _consolTotalPendente + maxColunasNivel;
            dadosConsolidados.InicioProgresso = dadosConsolidados.FimAcompanhamento + 1;
            // With no sub-tracks, one progress column is still reserved (FimProgresso equals
            // InicioProgresso). For example, with 0 levels and no individual content, progress is
            // column 26, the assessment group starts at 27 and the final grade is also 27.
            dadosConsolidados.FimProgresso = (dadosConsolidados.TotalSubTrilhas > 0)
                ? dadosConsolidados.InicioProgresso + dadosConsolidados.TotalSubTrilhas - 1
                : dadosConsolidados.InicioProgresso;
            dadosConsolidados.FimProgresso += (dadosConsolidados.TemConteudoIndividual) ? 1 : 0;
            dadosConsolidados.InicioAvaliacao = dadosConsolidados.FimProgresso + 1;
            // Each sub-track takes two assessment columns, a grade and its date, so 3 sub-tracks
            // add 6 columns.
            dadosConsolidados.FimAvaliacao = dadosConsolidados.InicioAvaliacao - 1 + (dadosConsolidados.TotalSubTrilhas * 2);
            dadosConsolidados.FimAvaliacao += (dadosConsolidados.TemConteudoIndividual) ? 2 : 0;
            // The final grade column sits right after the last assessment pair and closes the
            // assessment group title.
            dadosConsolidados.AvaliacaoFinal = dadosConsolidados.FimAvaliacao + 1;

            return dadosConsolidados;
        }

        /// <summary>
        /// Writes the older header. Row 5 holds the coloured group titles and row 6 the column
        /// titles, all placed by the ranges in dados. It returns the same instance it received.
        /// </summary>
        private DadosConsolidados PreencherCabecalhoConsolidado(ExcelWorksheet worksheet, DadosConsolidados dados)
        {
            // Recomputed with the same rule as ObterDadosConsolidados, so the level shift here
            // matches the ranges already in dados.
            var qtdColunasNivel = (dados.Relatorio.Any(x => x.Usuario.DepartamentoNiveisList.Any())) ? dados.Relatorio.First(x => x.Usuario.DepartamentoNiveisList.Any()).Usuario.DepartamentoNiveisList.Count() : 0;
            var nomeTrilha = dados.Trilha.Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).Titulo;

            worksheet.SetValue(3, 2, nomeTrilha);
            // Row 1, column 18 gets a fixed Portuguese label with today's date; this text does not
            // come from a resource.
            worksheet.SetValue(1, 18, $"Relatório extraído em : {DateTime.Today.ToShortDateString()}");

            // The assessment title spans through AvaliacaoFinal, so the final-grade column falls
            // under the assessment group.
            PreencheTituloColuna(worksheet, 5, ObterResource("usuario").ToUpperInvariant(), "#00B050", dados.InicioUsuario, dados.FimUsuario);
            PreencheTituloColuna(worksheet, 5, ObterResource("lider").ToUpperInvariant(), "#403151", dados.InicioLider, dados.FimLider);
            PreencheTituloColuna(worksheet, 5, "ACOMPANHAMENTO DA TRILHA", "#E26B0A", dados.InicioAcompanhamento, dados.FimAcompanhamento);
            PreencheTituloColuna(worksheet, 5, ObterResource("progresso").ToUpperInvariant(), "#7030A0", dados.InicioProgresso, dados.FimProgresso);
            PreencheTituloColuna(worksheet, 5, ObterResource("Avaliacoes").ToUpperInvariant(), "#76933C", dados.InicioAvaliacao, dados.AvaliacaoFinal);

            //Preenche usuario
            worksheet.SetValue(6, _consolMatricula, ObterResource("matricula").ToUpperInvariant());
            worksheet.SetValue(6, _consolDocumento, ObterResource("documento").ToUpperInvariant());
            worksheet.SetValue(6, _consolNome, ObterResource("nome").ToUpperInvariant());
            worksheet.SetValue(6, _consolEmail, ObterResource("email").ToUpperInvariant().ToUpperInvariant());
            worksheet.SetValue(6, _consolEmpresa, ObterResource("empresa").ToUpperInvariant());

            // Level titles fill columns 6 onward through resources "dep_nivel_0", "dep_nivel_1", …
            // and are not upper-cased. For example, 2 levels use columns 6 and 7 and push Cargo to
            // 8.
            for (int i = 0; i < qtdColunasNivel; i++)
            {
                worksheet.SetValue(6, _consolEmpresa + i + 1, ObterResource("dep_nivel_" + i));
            }

            worksheet.SetValue(6, _consolCargo + qtdColunasNivel, ObterResource("cargo").ToUpperInvariant());
            worksheet.SetValue(6, _consolNivel + qtdColunasNivel, ObterResource("nivel").ToUpperInvariant());
            worksheet.SetValue(6, _consolUnidade + qtdColunasNivel, ObterResource("unidade").ToUpperInvariant());
            worksheet.SetValue(6, _consolPais + qtdColunasNivel, ObterResource("pais").ToUpperInvariant());
            worksheet.SetValue(6, _consolEstado + qtdColunasNivel, ObterResource("estado").ToUpperInvariant());
            worksheet.SetValue(6, _consolCidade + qtdColunasNivel, ObterResource("cidade").ToUpperInvariant());
            worksheet.SetValue(6, _consolSituacao + qtdColunasNivel, ObterResource("situacao").ToUpperInvariant());
            worksheet.SetValue(6, _consolAdmissao + qtdColunasNivel, ObterResource("admissao").ToUpperInvariant());
            worksheet.SetValue(6, _consolFatorDeExposicao + qtdColunasNivel, ObterResource("fatorDeExposicao").ToUpperInvariant());
            worksheet.SetValue(6, _consolVinculoTrilha + qtdColunasNivel, "VÍNCULO COM A TRILHA");
            worksheet.SetValue(6, _consolInscricao + qtdColunasNivel, ObterResource("inscricao").ToUpperInvariant());

            //Preenche lider
            worksheet.SetValue(6, _consolLiderDocumento + qtdColunasNivel, ObterResource("documento").ToUpperInvariant());
            worksheet.SetValue(6, _consolLiderMatricula + qtdColunasNivel, ObterResource("matricula").ToUpperInvariant());
            worksheet.SetValue(6, _consolLiderNome + qtdColunasNivel, ObterResource("nome").ToUpperInvariant());
            worksheet.SetValue(6, _consolLiderEmail + qtdColunasNivel, ObterResource("email").ToUpperInvariant());

            worksheet.SetValue(6, _consolStatus + qtdColunasNivel, ObterResource("status").ToUpperInvariant());
            worksheet.SetValue(6, _consolProgresso + qtdColunasNivel, "PROGRESSO");

            worksheet.SetValue(6, _consolTotalConteudos + qtdColunasNivel, "TOTAL DE CONTEÚDOS");
            worksheet.SetValue(6, _consolTotalConcluido + qtdColunasNivel, "TOTAL CONCLUÍDO");
            worksheet.SetValue(6, _consolTotalPendente + qtdColunasNivel, "TOTAL PENDENTE");

            // For sub-track i (0-based), the translated title goes to InicioProgresso + i and to
            // the grade column InicioAvaliacao + 2i, and its date column follows.
            // ElementAtOrDefault leaves the titles blank when the ordered list is shorter than
            // TotalSubTrilhas.
            for (var i = 0; i < dados.TotalSubTrilhas; i++)
            {
                var subTrilha = dados.Trilha.SubTrilhasOrdenadas.ElementAtOrDefault(i);

                if (subTrilha != null)
                {
                    var tituloProgresso = subTrilha.Subtrilha.Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).Titulo;
                    worksheet.SetValue(6, dados.InicioProgresso + i, tituloProgresso);
                    worksheet.SetValue(6, dados.InicioAvaliacao + (2 * i), tituloProgresso);
                    worksheet.SetValue(6, dados.InicioAvaliacao + (2 * i) + 1, "DATA DA AVALIAÇÃO");
                }
            }

            // The individual-content columns follow the last sub-track in both the progress and
            // the assessment groups, matching the +1 and +2 added in ObterDadosConsolidados.
            if (dados.TemConteudoIndividual)
            {
                worksheet.SetValue(6, dados.InicioProgresso + dados.TotalSubTrilhas, "CONTEÚDO INDIVIDUAL");
                worksheet.SetValue(6, dados.InicioAvaliacao + (2 * dados.TotalSubTrilhas), "CONTEÚDO INDIVIDUAL");
                worksheet.SetValue(6, dados.InicioAvaliacao + (2 * dados.TotalSubTrilhas) + 1, "DATA DA AVALIAÇÃO");
            }

            // Final-grade title, with its column widened to 30.
            worksheet.SetValue(6, dados.AvaliacaoFinal, ObterResource("avaliacaoFinal").ToUpperInvariant());
            worksheet.Column(dados.AvaliacaoFinal).Width = 30;

            return dados;
        }

        /// <summary>
        /// Builds the older data rows. LoadFromDataTable writes them from A7 by position with no
        /// header row, so the order in which columns are added here must follow the column order
        /// that ObterDadosConsolidados and PreencherCabecalhoConsolidado use. The column names only
        /// serve to address cells while each row is filled.
        /// </summary>
        private void PreencherDadosConsolidado(ExcelWorksheet worksheet, DadosConsolidados dados)
        {
            var dataTable = new DataTable("Geral");
            dataTable.Columns.Add("Matricula");
            dataTable.Columns.Add("Documento");
            dataTable.Columns.Add("Nome");
            dataTable.Columns.Add("Email");
            dataTable.Columns.Add("Empresa");

            var qtdColunaNivel = (dados.Relatorio.Any(x => x.Usuario.DepartamentoNiveisList.Any())) ? dados.Relatorio.First(x => x.Usuario.DepartamentoNiveisList.Any()).Usuario.DepartamentoNiveisList.Count() : 0;

            for (var i = 0; i < qtdColunaNivel; i++)
            {
                dataTable.Columns.Add("dep_nivel_" + i);
            }

            dataTable.Columns.Add("Cargo");
            dataTable.Columns.Add("Nivel");
            dataTable.Columns.Add("Unidade");
            dataTable.Columns.Add("Pais");
            dataTable.Columns.Add("Estado");
            dataTable.Columns.Add("Cidade");
            dataTable.Columns.Add("Situacao");
            dataTable.Columns.Add("Admissao");
            dataTable.Columns.Add("FatorExposicao");
            dataTable.Columns.Add("VinculoTrilha");
            dataTable.Columns.Add("Inscricao");

            dataTable.Columns.Add("DocumentoLider");
            dataTable.Columns.Add("MatriculaLider");
            dataTable.Columns.Add("NomeLider");
            dataTable.Columns.Add("EmailLider");

            dataTable.Columns.Add("Status");
            dataTable.Columns.Add("Progresso");

            // Typed as int so the totals reach the sheet as numbers; the other columns hold
            // strings.
            dataTable.Columns.Add("TotalConteudos", typeof(int));
            dataTable.Columns.Add("TotalConcluidos", typeof(int));
            dataTable.Columns.Add("TotalPendentes", typeof(int));

            // Progress1…ProgressoN follow SubTrilhasOrdenadas order, the same order the header
            // uses for titles.
            for (var i = 1; i <= dados.TotalSubTrilhas; i++)
            {
                dataTable.Columns.Add("Progresso" + i);
            }

            if (dados.TemConteudoIndividual)
            {
                dataTable.Columns.Add("ProgressoIndividual");
            }

            // The header keeps one progress column even when the track has no sub-tracks; it stays
            // empty here so the assessment columns line up with their titles.
            if (dados.TotalSubTrilhas == 0)
            {
                dataTable.Columns.Add("ProgressoSemSubtrilha");
            }

            for (var i = 1; i <= dados.TotalSubTrilhas; i++)
            {
                dataTable.Columns.Add("AvaliacaoSubtrilha" + i);
                dataTable.Columns.Add("DataSubtrilha" + i);
            }

            if (dados.TemConteudoIndividual)
            {
                dataTable.Columns.Add("AvaliacaoSubtrilhaIndividual");
                dataTable.Columns.Add("DataSubtrilhaIndividual");
            }

            dataTable.Columns.Add("AvaliacaoFinal");

            // Distinct user ids let CacheOrgaoResponsavel be built once for all rows. Each row
            // then reads its value through ObtenhaOrgaoResponsavel.
            var usuariosIds = dados.Relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            var orgao = new CacheOrgaoResponsavel(_idiomaCorrente.Id, usuariosIds);

            foreach (var usuario in dados.Relatorio)
            {
                var linha = dataTable.NewRow();
                // The track's own user list supplies the overall Progresso value, matched by user
                // id.
                var consolidado = dados.Trilha.Usuarios.FirstOrDefault(x => x.Usuario.Id == usuario.Usuario.IdUsuario);

                linha["Matricula"] = usuario.Usuario.MatriculaUsuario;
                linha["Documento"] = usuario.Usuario.DocumentoUsuario;
                linha["Nome"] = usuario.Usuario.NomeUsuario;
                linha["Email"] = usuario.Usuario.EmailUsuario;
                linha["Empresa"] = usuario.Usuario.EmpresaUsuario;

                // Each level cell is empty when the user has fewer levels than the header or when
                // the stored value is the literal text "null".
                for (int i = 0; i < qtdColunaNivel; i++)
                {
                    if (usuario.Usuario.DepartamentoNiveisList.Length <= i)
                    {
                        linha["dep_nivel_" + i] = "";

                    }
                    else if (usuario.Usuario.DepartamentoNiveisList[i] == "null")
                    {
                        linha["dep_nivel_" + i] = "";
                    }
                    else
                    {
                        linha["dep_nivel_" + i] = usuario.Usuario.DepartamentoNiveisList[i];
                    }
                }

                linha["Cargo"] = usuario.Usuario.CargoUsuario;
                linha["Nivel"] = usuario.Usuario.NivelUsuario;
                linha["Unidade"] = usuario.Usuario.UnidadeUsuario;
                linha["Pais"] = usuario.Usuario.Pais;
                linha["Estado"] = usuario.Usuario.Estado;
                linha["Cidade"] = usuario.Usuario.Cidade;
                linha["Situacao"] = usuario.Usuario.SituacaoUsuario;
                linha["Admissao"] = usuario.Usuario.AdmissaoUsuario.ToShortDateString();
                linha["FatorExposicao"] = orgao.ObtenhaOrgaoResponsavel(usuario.IdUsuario);
                linha["VinculoTrilha"] = (usuario.VinculoTrilhaAtual ? ObterResource("atual") : ObterResource("historico"));
                linha["Inscricao"] = usuario.Inscricao.ToShortDateString();

                linha["DocumentoLider"] = usuario.Usuario.DocumentoLider;
                linha["MatriculaLider"] = usuario.Usuario.MatriculaLider;
                linha["NomeLider"] = usuario.Usuario.NomeLider;
                linha["EmailLider"] = usuario.Usuario.EmailLider;

                linha["Status"] = usuario.StatusTrilha;
                linha["Progresso"] = consolidado.Progresso;
                linha["TotalConteudos"] = usuario.TotalConteudosTrilha;
                linha["TotalConcluidos"] = usuario.TotalConcluidosTrilha;
                linha["TotalPendentes"] = usuario.TotalConteudosPendentesTrilha;

                // Walks the ordered sub-tracks with a 1-based counter matching the column names. A
                // sub-track with no progress entry shows "0,00" progress and leaves its grade and
                // date empty. DateTime.MinValue marks a grade without a date, so its date cell
                // also stays empty.
                var ordemSubtrilha = 1;
                foreach (var sub in dados.Trilha.SubTrilhasOrdenadas)
                {
                    var progresso = usuario.Progresso.FirstOrDefault(c => c.IdSubTrilha == sub.Subtrilha.Id);

                    if (progresso != null)
                    {
                        // N2 formatting follows the thread culture, giving two decimals.
                        linha["Progresso" + ordemSubtrilha] = progresso.ProgressoSubTrilha.ToString("N2");
                        linha["AvaliacaoSubtrilha" + ordemSubtrilha] = progresso.NotaSubTrilha.ToString("N2");
                        if (progresso.DataAvaliacaoSubTrilha != DateTime.MinValue)
                        {
                            linha["DataSubtrilha" + ordemSubtrilha] = progresso.DataAvaliacaoSubTrilha.ToShortDateString();
                        }
                    }
                    else
                    {
                        linha["Progresso" + ordemSubtrilha] = "0,00";
                    }

                    ordemSubtrilha++;
                }

                // Uses the first progress entry without a sub-track id; a user without one keeps
                // those cells empty.
                if (dados.TemConteudoIndividual)
                {
                    var conteudoIndividual = usuario.Progresso.FirstOrDefault(p => !p.IdSubTrilha.HasValue);

                    if (conteudoIndividual != null)
                    {
                        linha["ProgressoIndividual"] = conteudoIndividual.ProgressoSubTrilha.ToString("N2");
                        linha["AvaliacaoSubtrilhaIndividual"] = conteudoIndividual.NotaSubTrilha.ToString("N2");
                        if (conteudoIndividual.DataAvaliacaoSubTrilha != DateTime.MinValue)
                        {
                            linha["DataSubtrilhaIndividual"] = conteudoIndividual.DataAvaliacaoSubTrilha.ToShortDateString();
                        }
                    }
                }

                // The final grade is always written with two decimals, even when it is zero.
                linha["AvaliacaoFinal"] = usuario.NotaAvaliacaoFinal.ToString("N2");
                dataTable.Rows.Add(linha);
            }

            // Last row for the date format: data occupies rows 7 to 6 + count, and the range runs
            // to 7 + count.
            var linhasExcel = 7 + dataTable.Rows.Count;
            worksheet.Column(_consolAdmissao).Width = 13;

            var colunaInicial = 0;

            // The date column of pair i is FimProgresso + 2i, and its grade column is the one
            // before it. For example, with FimProgresso 27, pair 1 puts the grade in 28 and the
            // date in 29. After the loop, colunaInicial is the column right after the last
            // sub-track date.
            for (int i = 1; i <= dados.TotalSubTrilhas; i++)
            {
                var colunaData = (dados.FimProgresso + (i * 2));

                worksheet.Cells[7, colunaData, linhasExcel, colunaData].Style.Numberformat.Format = "dd/mm/yyyy";
                worksheet.Column(colunaData - 1).Width = 20;
                worksheet.Column(colunaData).Width = 20;

                colunaInicial = colunaData + 1;
            }

            // Zero only when there are no sub-tracks, in which case no extra width is set.
            if (colunaInicial != 0)
            {
                worksheet.Column(colunaInicial).Width = 30;
            }

            // An empty table leaves the template rows untouched.
            if (dataTable.Rows.Count > 0)
            {
                worksheet.Cells["A7"].LoadFromDataTable(dataTable, false);
            }
        }

        /// <summary>
        /// Looks up the text by resource name and the current language's abbreviation. The result
        /// depends on _idiomaCorrente having been set by Exportar.
        /// </summary>
        private String ObterResource(String resourceName)
        {
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        /// <summary>
        /// Fills the newer layout. The CSV service writes one or more CSV files under a per-user
        /// "Layout_" folder and reports the dynamic assessment column names. Those columns are
        /// inserted into the first sheet before the DataTable is sized from that sheet's last
        /// column, so the table is wide enough for them. Each CSV is then loaded from A7 of its own
        /// sheet.
        /// </summary>
        private void PreencherDadosConsolidadoNovo(ExcelWorkbook workbook, FiltroRelatorioTrilhasDTO filtros)
        {
            // Keeps the filter's language in line with the language used for the sheet text.
            filtros.IdIdioma = _idiomaCorrente.Id;

            var caminhoLayout = Directory.GetCurrentDirectory() + @"\Layout_" + filtros.IdUsuarioLogado;
            var relatorioCSV = new ServicoExportarCSVRelTrilhaConsolidado(filtros, caminhoLayout, _repositorioGlobalizationResources, _idiomaCorrente, _servicoDadosSensiveis).Exporte();
            var diretoriosCSV = relatorioCSV.ListaDeDiretoriosCSV;
            var listaDeColunasDinamicas = relatorioCSV.ListaDeColunasDinamicas;
            var primeiraAba = workbook.Worksheets[TAB_SHEET_TRILHA_CONSOLIDADA];
            // Must run before the DataTable is built below, because the inserted columns change
            // Dimension.End.Column.
            CrieColunasAvaliacoes(primeiraAba, listaDeColunasDinamicas);

            // The first sheet already exists, so one fewer copy is requested than there are CSV
            // files; for example, 3 files ask for 2 copies. The loop then takes sheet i from the
            // returned list for CSV i.
            var qtdeAba = diretoriosCSV.Count - 1;
            List<ExcelWorksheet> worksheets = workbook.ReplicaAba(qtdeAba);
            var dataTable = _utilitarioDeArquivos.ObtenhaDataTable(workbook.Worksheets[TAB_SHEET_TRILHA_CONSOLIDADA].Dimension.End.Column);

            for (int i = 0; i < diretoriosCSV.Count; i++)
            {
                var nomeDoCSV = diretoriosCSV[i];
                var worksheet = worksheets[i];
                // One DataTable is reused: it is loaded from the file, written to the sheet and
                // cleared of rows. Its columns are kept for the next file.
                _utilitarioDeArquivos.CarregaCSVParaDataTable(nomeDoCSV, dataTable);
                worksheet.Cells["A7"].LoadFromDataTable(dataTable, false);
                dataTable.Clear();
            }
        }

        /// <summary>
        /// Inserts one column per dynamic name at column 32, styles rows 5–6 over the new span and
        /// writes each name in row 6. For example, 3 names give columns 32–34, with
        /// pFinalAvaliacoes 35 used as an exclusive bound. A null or empty list changes nothing.
        /// </summary>
        private void CrieColunasAvaliacoes(ExcelWorksheet worksheet, List<String> listaDeColunasDinamicas)
        {
            if (listaDeColunasDinamicas != null && listaDeColunasDinamicas.Any())
            {
                var corFundoLinha34 = System.Drawing.ColorTranslator.FromHtml("#E26B0A");
                var pFinalAvaliacoes = ExportarRelatoriosConsolidadosConstante.ColunaInicialAvaliacao + listaDeColunasDinamicas.Count();
                var pColunaAvaliacoes = ExportarRelatoriosConsolidadosConstante.ColunaInicialAvaliacao;
                worksheet.InsertColumn(pColunaAvaliacoes, listaDeColunasDinamicas.Count());

                // The range ends at pFinalAvaliacoes − 1 because that bound is one past the last
                // inserted column.
                using (OfficeOpenXml.ExcelRange r = worksheet.Cells[5, pColunaAvaliacoes, 6, pFinalAvaliacoes - 1])
                {
                    r.Style.Font.Bold = true;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    r.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    r.Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                    r.Style.Fill.BackgroundColor.SetColor(corFundoLinha34);
                    r.Style.Font.Color.SetColor(Color.White);
                }

                var pColunaAtualAvaliacao = ExportarRelatoriosConsolidadosConstante.ColunaInicialAvaliacao;
                var z = 0;
                // Besides the outer border drawn above, each cell in rows 5 and 6 gets its own
                // border, and the names go into row 6 in list order.
                while (pColunaAtualAvaliacao < pFinalAvaliacoes)
                {
                    worksheet.Cells[5, pColunaAtualAvaliacao].Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                    worksheet.Cells[6, pColunaAtualAvaliacao].Style.Border.BorderAround(ExcelBorderStyle.Medium, Color.Black);
                    worksheet.SetValue(6, pColunaAtualAvaliacao, listaDeColunasDinamicas[z]);
                    pColunaAtualAvaliacao++;
                    z++;
                }
            }
        }
    }
}
