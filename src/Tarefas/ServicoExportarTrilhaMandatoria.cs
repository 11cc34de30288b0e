/*
 * Builds the mandatory-trail Excel report from a template file, in either a consolidated or a
 * detailed view, and returns what ExcelReport.GenerateReport produces. Exportar picks the
 * language, loads the client logo and hands GenerateReport a callback that fills the first
 * worksheet. The consolidated view reads rows from the consolidated repository, works out the
 * column ranges of three header bands, writes the header rows 5 and 6, then loads a DataTable at
 * A7. The detailed view writes the trail title, inserts department-level columns into the template
 * at column 7, then loads the report service's rows the same way. _idiomaCorrente, set by
 * Exportar, drives every resource lookup, and the number of department-level columns, taken from
 * the first row that has any, shifts every later column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    /// <summary>
    /// Holds per-instance state: the active mandatory-trail configuration read once at
    /// construction, and a current language that each Exportar call replaces, so every later
    /// resource lookup on the same instance uses the language of the latest call.
    /// </summary>
    public class ServicoExportarTrilhaMandatoria : IExportarTrilhaMandatoria
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IServicoRelatoriosTrilha _servicoRelatoriosTrilha;
        private readonly IRepositorioRelConsolidadoTrilhas _repositorioRelConsolidadoTrilhas;
        private readonly IServicoConfiguracoesTrilhaMandatoria _servicoConfiguracoesTrilhaMandatoria;
        private readonly IConfiguracoesTrilhaMandatoria _configuracaoAtivaTrilhaMandatoria;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;
        private IIdioma _idiomaCorrente;

        /// <summary>
        /// Fixed 1-based column positions of the consolidated layout when there are no
        /// department-level columns. Positions from Cargo (7) onward are always used with the
        /// department-level count added, so with 3 levels Cargo lands in column 10 and
        /// TotalPendente in column 28.
        /// </summary>
        private readonly int _consolMatricula = 1;
        private readonly int _consolDocumento = 2;
        private readonly int _consolNome = 3;
        private readonly int _consolEmail = 4;
        private readonly int _consolEmpresa = 5;
        private readonly int _consolCentroCusto = 6;
        private readonly int _consolCargo = 7;
        private readonly int _consolNivel = 8;
        private readonly int _consolUnidade = 9;
        private readonly int _consolPais = 10;
        private readonly int _consolEstado = 11;
        private readonly int _consolCidade = 12;
        private readonly int _consolSituacao = 13;
        private readonly int _consolAdmissao = 14;
        private readonly int _consolFatorDeExposicao = 15;
        /// <summary>
        /// Leader columns come right after FatorDeExposicao, which is why the leader band starts at
        /// 16 plus the department-level count.
        /// </summary>
        private readonly int _consolLiderDocumentoMandatoria = 16;
        private readonly int _consolLiderMatriculaMandatoria = 17;
        private readonly int _consolLiderNomeMandatoria = 18;
        private readonly int _consolLiderEmailMandatoria = 19;
        /// <summary>
        /// Tracking columns 20 to 25 form the last band; their order must match the order of the
        /// matching DataTable columns, because the table is loaded without headers.
        /// </summary>
        private readonly int _consolTituloPreenchidoMandatoria = 20;
        private readonly int _consolStatusMandatoria = 21;
        private readonly int _consolProgressoMandatoria = 22;
        private readonly int _consolTotalConteudosMandatoria = 23;
        private readonly int _consolTotalConcluidoMandatoria = 24;
        private readonly int _consolTotalPendenteMandatoria = 25;

        public ServicoExportarTrilhaMandatoria(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma,
            IServicoRelatoriosTrilha servicoRelatoriosTrilha,
            IServicoConfiguracoesTrilhaMandatoria servicoConfiguracoesTrilhaMandatoria,
            IRepositorioRelConsolidadoTrilhas repositorioRelConsolidadoTrilhas,
            IRepositorioUsuario repositorioUsuario,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
            _servicoRelatoriosTrilha = servicoRelatoriosTrilha;
            _repositorioRelConsolidadoTrilhas = repositorioRelConsolidadoTrilhas;
            _servicoConfiguracoesTrilhaMandatoria = servicoConfiguracoesTrilhaMandatoria;
            // Read once here, so every export made by this instance uses the configuration that
            // was active when the instance was built.
            _configuracaoAtivaTrilhaMandatoria = _servicoConfiguracoesTrilhaMandatoria.ObterConfiguracaoAtiva();
            _repositorioUsuario = repositorioUsuario;
            // Starts with the default language, or the current one when there is no default.
            // Exportar replaces it before any text is looked up.
            _idiomaCorrente = _servicoIdioma.ObterIdiomaPadrao() ?? _servicoIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Accepts only "Consolidado" or "Detalhado" for visao, matched exactly and with case; any
        /// other value throws ArgumentOutOfRangeException after the user and logo have already been
        /// fetched.
        /// </summary>
        public byte[] Exportar(FiltroRelatorioTrilhasDTO filtros, string visao, int idIdioma)
        {
            // Uses the requested language, falling back to the default one when the id finds
            // nothing, so that ObterResource and the title translation follow the caller's choice.
            _idiomaCorrente = _servicoIdioma.ObterPorId(idIdioma) ?? _servicoIdioma.ObterIdiomaPadrao();

            // The theme name comes from the logged-in user's position and company; when the
            // position or company is missing it stays null and the logo service gets null.
            var nomeTema = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;

            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.LMS);
            switch (visao)
            {
                case "Consolidado":
                    // The template path is resolved to a full path before generation. Inside the
                    // callback the data is fetched first, because the header layout depends on the
                    // department-level count found in that data.
                    return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateRelatorioTrilhaConsolidadoTrilhaMandatoria), workbook =>
                    {
                        var worksheet = workbook.Worksheets[1]; // IMPORTANTE : Essa é a aba principal (INDEX == 1).
                        var dadosConsolidados = ObterDadosConsolidados(filtros);
                        PreencherCabecalhoConsolidado(worksheet, dadosConsolidados); // IMPORTANTE: Certificar que a célula de Nome Empresa esteja formatada como General.
                        PreencherDadosConsolidado(worksheet, dadosConsolidados);
                        
                        // The logo is resized to fit 255 by 94. With SetPosition(top, left) in
                        // pixels, the top is 47 minus half the resized height, which centres the
                        // image on pixel 47. A 94-pixel-high image starts at 0, and a
                        // 60-pixel-high one starts at 17.
                        var logoClienteRedimensionado = logoCliente.Redimensionar(255, 94);
                        var excelImage = worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimensionado);
                        excelImage.SetPosition(47-(logoClienteRedimensionado.Height/2), 1);
                        // Both the resized copy and the source image are disposed once the picture
                        // has been added to the drawing.
                        logoClienteRedimensionado.Dispose();
                        logoCliente.Dispose();
                    }
                    );

                case "Detalhado":
                    // No consolidated data object is built here. The title comes from the active
                    // configuration, and PreencherDados fetches its own rows and adds the
                    // department-level columns itself.
                    return ExcelReport.GenerateReport(Path.GetFullPath(Configuracoes.TemplateRelatorioTrilhaDetalhadoTrilhaMandatoria), workbook =>
                    {
                        var worksheet = workbook.Worksheets[1]; // IMPORTANTE : Essa é a aba principal (INDEX == 1).
                        PreencherCabecalhoTrilhaMandatoria(worksheet, _configuracaoAtivaTrilhaMandatoria); // IMPORTANTE: Certificar que a célula de Nome Empresa esteja formatada como General.

                        // Must run after the title is written. It inserts columns starting at
                        // column 7, shifting the template's later columns to the right, and then
                        // loads data from A7.
                        PreencherDados(worksheet, filtros);
                        
                        var logoClienteRedimensionado = logoCliente.Redimensionar(255, 94);
                        var excelImage = worksheet.Drawings.AddPicture("logoCliente", logoClienteRedimensionado);
                        excelImage.SetPosition(47-(logoClienteRedimensionado.Height/2), 1);
                        logoClienteRedimensionado.Dispose();
                        logoCliente.Dispose();
                    }
                    );
                default:
                    throw new ArgumentOutOfRangeException(nameof(visao));
            }
        }

        /// <summary>
        /// Writes a band title at (linha, colunaInicial), merges it across the band when the band
        /// spans more than one column, and colours both the band row and the row below it.
        /// </summary>
        private static void PreencheTituloColuna(ExcelWorksheet worksheet, int linha, string texto, string rgbCor, int colunaInicial, int colunaFinal)
        {
            // rgbCor is an HTML colour string such as "#00B050", turned into a
            // System.Drawing.Color for the fill.
            var cor = System.Drawing.ColorTranslator.FromHtml(rgbCor);
            worksheet.SetValue(linha, colunaInicial, texto);

            try
            {
                // A one-column band is not merged. Any exception from merging is discarded, so the
                // text and styling below are still applied.
                if (colunaFinal > colunaInicial)
                {
                    worksheet.Cells[linha, colunaInicial, linha, colunaFinal].Merge = true;
                }
            }
            catch (Exception)
            {}

            // Every style covers linha through linha + 1, so the band row and the subtitle row
            // beneath it share bold white text on the band colour inside one thin outer border.
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.Font.Bold = true;
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.Fill.BackgroundColor.SetColor(cor);
            worksheet.Cells[linha, colunaInicial, linha + 1, colunaFinal].Style.Font.Color.SetColor(Color.White);
        }

        /// <summary>
        /// Writes the consolidated headers: the three coloured bands on row 5 and the column titles
        /// on row 6. It repeats the department-level count from ObterDadosConsolidados so that
        /// header positions match the data table's columns, and it returns dados unchanged.
        /// </summary>
        private DadosConsolidados PreencherCabecalhoConsolidado(ExcelWorksheet worksheet, DadosConsolidados dados)
        {
            var existeDepartamentoNivel = dados.RelatorioTrilhaMandatoria.Any(x => x.Usuario.DepartamentoNiveisList.Any());
            // The count comes from the first row that has any department levels, not from the
            // longest list. Rows with fewer levels get blanks, and entries beyond this count are
            // not written.
            var departamentoNivelMaximo = existeDepartamentoNivel ? dados.RelatorioTrilhaMandatoria.First(x => x.Usuario.DepartamentoNiveisList.Any()).Usuario.DepartamentoNiveisList.Count() : 0;

            // Row 1, column 18 gets the extraction date in the current culture's short date
            // format.
            worksheet.SetValue(1, 18, string.Format("Relatório extraído em : {0}", DateTime.Today.ToShortDateString()));

            // Blocos que dão o agrupamento
            PreencheTituloColuna(worksheet, 5, ObterResource("usuario").ToUpperInvariant(), "#00B050", dados.InicioUsuario, dados.FimUsuario);
            // Band ranges come from ObterDadosConsolidados. For example, with 2 department levels
            // the user band is 1 to 17, the leader band is 18 to 21 and the tracking band is 22 to
            // 27.
            PreencheTituloColuna(worksheet, 5, ObterResource("lider").ToUpperInvariant(), "#403151", dados.InicioLider, dados.FimLider);
            PreencheTituloColuna(worksheet, 5, "ACOMPANHAMENTO DA TRILHA", "#E26B0A", dados.InicioAcompanhamento, dados.FimAcompanhamento);

            // Subtítulos
            worksheet.SetValue(6, _consolMatricula, ObterResource("matricula").ToUpperInvariant());
            worksheet.SetValue(6, _consolDocumento, ObterResource("documento").ToUpperInvariant());
            worksheet.SetValue(6, _consolNome, ObterResource("nome").ToUpperInvariant());
            worksheet.SetValue(6, _consolEmail, ObterResource("email").ToUpperInvariant().ToUpperInvariant());
            worksheet.SetValue(6, _consolEmpresa, ObterResource("empresa").ToUpperInvariant());
            worksheet.SetValue(6, _consolCentroCusto, ObterResource("centroDeCusto").ToUpperInvariant());

            for (int i = 0; i < departamentoNivelMaximo; i++)
            {
                // Department-level headers sit right after CentroCusto (column 6). Their resource
                // keys are dep_nivel_0, dep_nivel_1 and so on, and unlike the other titles they
                // are written without upper-casing.
                worksheet.SetValue(6, _consolCentroCusto + i + 1, ObterResource("dep_nivel_" + i.ToString()));
            }

            // ajuste de colunas a direita por os departamentos adicionados.
            worksheet.SetValue(6, _consolCargo + departamentoNivelMaximo, ObterResource("cargo").ToUpperInvariant());
            // Every title from Cargo to FatorDeExposicao is offset by the department-level count
            // so it stays above its data column.
            worksheet.SetValue(6, _consolNivel + departamentoNivelMaximo, ObterResource("nivel").ToUpperInvariant());
            worksheet.SetValue(6, _consolUnidade + departamentoNivelMaximo, ObterResource("unidade").ToUpperInvariant());
            worksheet.SetValue(6, _consolPais + departamentoNivelMaximo, ObterResource("pais").ToUpperInvariant());
            worksheet.SetValue(6, _consolEstado + departamentoNivelMaximo, ObterResource("estado").ToUpperInvariant());
            worksheet.SetValue(6, _consolCidade + departamentoNivelMaximo, ObterResource("cidade").ToUpperInvariant());
            worksheet.SetValue(6, _consolSituacao + departamentoNivelMaximo, ObterResource("situacao").ToUpperInvariant());
            worksheet.SetValue(6, _consolAdmissao + departamentoNivelMaximo, ObterResource("admissao").ToUpperInvariant());
            worksheet.SetValue(6, _consolFatorDeExposicao + departamentoNivelMaximo, ObterResource("fatorDeExposicao").ToUpperInvariant());

            // comum a outros relatórios
            PreencherCabecalhoTrilhaMandatoria(worksheet, _configuracaoAtivaTrilhaMandatoria);

            // Lider
            worksheet.SetValue(6, _consolLiderDocumentoMandatoria + departamentoNivelMaximo, ObterResource("documento").ToUpperInvariant());
            // Leader titles reuse the user-column resource keys. Only their position under the
            // leader band tells them apart.
            worksheet.SetValue(6, _consolLiderMatriculaMandatoria + departamentoNivelMaximo, ObterResource("matricula").ToUpperInvariant());
            worksheet.SetValue(6, _consolLiderNomeMandatoria + departamentoNivelMaximo, ObterResource("nome").ToUpperInvariant());
            worksheet.SetValue(6, _consolLiderEmailMandatoria + departamentoNivelMaximo, ObterResource("email").ToUpperInvariant());

            // Acompanhamento
            worksheet.SetValue(6, _consolTituloPreenchidoMandatoria + departamentoNivelMaximo, ObterResource("titulo").ToUpperInvariant());
            worksheet.SetValue(6, _consolStatusMandatoria + departamentoNivelMaximo, ObterResource("status").ToUpperInvariant());
            worksheet.SetValue(6, _consolProgressoMandatoria + departamentoNivelMaximo, ObterResource("progresso").ToUpperInvariant());
            // These three titles are fixed Portuguese text rather than resource lookups, so they
            // do not change with the selected language.
            worksheet.SetValue(6, _consolTotalConteudosMandatoria + departamentoNivelMaximo, "TOTAL DE CONTEÚDOS");
            worksheet.SetValue(6, _consolTotalConcluidoMandatoria + departamentoNivelMaximo, "TOTAL CONCLUÍDO");
            worksheet.SetValue(6, _consolTotalPendenteMandatoria + departamentoNivelMaximo, "TOTAL PENDENTE");

            return dados;
        }

        /// <summary>
        /// Writes the trail title in the current language at B3 and the extraction date at row 1,
        /// column 18. Both views call it, and in the consolidated view it runs after the band and
        /// subtitle rows.
        /// </summary>
        private void PreencherCabecalhoTrilhaMandatoria(ExcelWorksheet worksheet, IConfiguracoesTrilhaMandatoria configuracaoTrilhaMandatoria)
        {
            // Picks the configuration's translation for _idiomaCorrente, so Exportar must have set
            // the language before this runs.
            var tituloTrilha = configuracaoTrilhaMandatoria.Traducoes.ObterTraducaoNoIdiomaPorIdioma(_idiomaCorrente).TituloTrilha;

            worksheet.SetValue(3, 2, tituloTrilha);
            worksheet.SetValue(1, 18, string.Format("Relatório extraído em : {0}", DateTime.Today.ToShortDateString()));
        }

        /// <summary>
        /// Builds the consolidated data: it fetches the rows and works out the first and last
        /// column of the user, leader and tracking bands from the department-level count.
        /// </summary>
        private DadosConsolidados ObterDadosConsolidados(FiltroRelatorioTrilhasDTO filtros)
        {
            var dados = new DadosConsolidados();
            dados.Filtros = filtros;
            dados.InicioUsuario = _consolMatricula;

            // Only RelatorioTrilhaMandatoria supplies data rows and sizes the department block.
            dados.RelatorioTrilhaMandatoria = _repositorioRelConsolidadoTrilhas.ObterRelatorioTrilhaMandatoria(filtros);

            // Relatorio is set to an empty list. Only RelatorioTrilhaMandatoria is read by the
            // later steps.
            dados.Relatorio = new List<IRelConsolidadoTrilhas>();
            var existeDepartamentoNivel = dados.RelatorioTrilhaMandatoria.Any(x => x.Usuario.DepartamentoNiveisList.Any());
            var departamentoNivelMaximo = existeDepartamentoNivel ? dados.RelatorioTrilhaMandatoria.First(x => x.Usuario.DepartamentoNiveisList.Any()).Usuario.DepartamentoNiveisList.Count() : 0;

            // Each band end is its base column plus the department-level count. With 3 levels,
            // FimUsuario is 15 + 3 = 18 and FimAcompanhamento is 25 + 3 = 28.
            dados.FimUsuario = _consolFatorDeExposicao + departamentoNivelMaximo;
            dados.InicioLider = _consolLiderDocumentoMandatoria + departamentoNivelMaximo;
            dados.FimLider = _consolLiderEmailMandatoria + departamentoNivelMaximo;
            dados.InicioAcompanhamento = _consolTituloPreenchidoMandatoria + departamentoNivelMaximo;
            dados.FimAcompanhamento = _consolTotalPendenteMandatoria + departamentoNivelMaximo;

            return dados;
        }

        /// <summary>
        /// Fills the consolidated rows from A7. The DataTable's columns are added in the same order
        /// as the row-6 titles, because LoadFromDataTable writes them left to right without
        /// headers.
        /// </summary>
        private void PreencherDadosConsolidado(ExcelWorksheet worksheet, DadosConsolidados dados)
        {
            var existeDepartamentoNivel = dados.RelatorioTrilhaMandatoria.Any(x => x.Usuario.DepartamentoNiveisList.Any());
            var departamentoNivelMaximo = existeDepartamentoNivel ? dados.RelatorioTrilhaMandatoria.First(x => x.Usuario.DepartamentoNiveisList.Any()).Usuario.DepartamentoNiveisList.Count() : 0;

            // Most columns are untyped and end up holding text in the sheet. Only the three totals
            // are declared Int32 so they are written as numbers.
            var table = new DataTable("Geral");

            // PADRÃO
            table.Columns.Add("Matricula");
            table.Columns.Add("Documento");
            table.Columns.Add("Nome");
            table.Columns.Add("Email");
            table.Columns.Add("Empresa");
            table.Columns.Add("CentroCusto");
            
            for (int i = 0; i < departamentoNivelMaximo; i++)
            {
                table.Columns.Add("dep_nivel_" + i.ToString());
            }

            table.Columns.Add("Cargo");
            table.Columns.Add("Nivel");
            table.Columns.Add("Unidade");
            table.Columns.Add("Pais");
            table.Columns.Add("Estado");
            table.Columns.Add("Cidade");
            table.Columns.Add("Situacao");
            table.Columns.Add("Admissao");
            table.Columns.Add("FatorExposicao");
            table.Columns.Add("DocumentoLider");
            table.Columns.Add("MatriculaLider");
            table.Columns.Add("NomeLider");
            table.Columns.Add("EmailLider");
            table.Columns.Add("Titulo");
            table.Columns.Add("Status");
            table.Columns.Add("Progresso");
            table.Columns.Add("TotalConteudos", typeof(Int32));
            table.Columns.Add("TotalConcluidos", typeof(Int32));
            table.Columns.Add("TotalPendentes", typeof(Int32));
            
            //PREENCHIMENTO DA TABELA
            var idIdiomaCorrente = _idiomaCorrente.Id;

            // Finds the active configuration's translation for the current language. Its
            // TituloTrilha is the template whose tags are filled in separately for each user.
            var traducaoTag = _configuracaoAtivaTrilhaMandatoria.Traducoes.FirstOrDefault(traducao => traducao.Idioma.Id == idIdiomaCorrente);

            // Each user id is taken once, even when a user has several rows, before the
            // FatorExposicao lookup object is built.
            var ids = dados.RelatorioTrilhaMandatoria.Select(item => item.IdUsuario).Distinct().ToList();
            
            // Built once per export from the current language id and the distinct user ids, then
            // asked for each row's FatorExposicao value by user id.
            var cacheOrgaoResponsavel = new CacheOrgaoResponsavel(idIdiomaCorrente, ids);

            foreach (var item in dados.RelatorioTrilhaMandatoria)
            {
                var row = table.NewRow();

                //PADRÃO
                row["Matricula"] = item.Usuario.MatriculaUsuario;
                row["Documento"] = item.Usuario.DocumentoUsuario;
                row["Nome"] = item.Usuario.NomeUsuario;
                row["Email"] = item.Usuario.EmailUsuario;
                row["Empresa"] = item.Usuario.EmpresaUsuario;
                // A blank or whitespace-only cost centre is written as an empty string.
                row["CentroCusto"] = string.IsNullOrWhiteSpace(item.Usuario.CentroCustoUsuario) ? string.Empty : item.Usuario.CentroCustoUsuario;
                
                for (int i = 0; i < departamentoNivelMaximo; i++)
                {
                    // A user with fewer levels than the count gets empty cells for the missing
                    // positions. For example, with a count of 3 and a list of 2, dep_nivel_2 is
                    // blank.
                    if (item.Usuario.DepartamentoNiveisList.Length <= i)
                    {
                        row["dep_nivel_" + i.ToString()] = "";
                        continue;
                    }
                    // The literal text "null" stored as a level is shown as an empty cell.
                    if (item.Usuario.DepartamentoNiveisList[i] == "null")
                    {
                        row["dep_nivel_" + i.ToString()] = "";
                        continue;
                    }
                    row["dep_nivel_" + i.ToString()] = item.Usuario.DepartamentoNiveisList[i];
                }

                row["Cargo"] = item.Usuario.CargoUsuario;
                row["Nivel"] = item.Usuario.NivelUsuario;
                row["Unidade"] = item.Usuario.UnidadeUsuario;
                row["Pais"] = item.Usuario.Pais;
                row["Estado"] = item.Usuario.Estado;
                row["Cidade"] = item.Usuario.Cidade;
                row["Situacao"] = item.Usuario.SituacaoUsuario;
                // Admission date is formatted with the current culture's short date pattern, so
                // the cell holds text rather than an Excel date.
                row["Admissao"] = item.Usuario.AdmissaoUsuario.ToShortDateString();
                row["FatorExposicao"] = cacheOrgaoResponsavel.ObtenhaOrgaoResponsavel(item.IdUsuario);
                row["DocumentoLider"] = item.Usuario.DocumentoLider;
                row["MatriculaLider"] = item.Usuario.MatriculaLider;
                row["NomeLider"] = item.Usuario.NomeLider;
                row["EmailLider"] = item.Usuario.EmailLider;
                // The title differs per user because PreencherTagsTrilhaMandatoria replaces the
                // configuration's tags with that user's job title, department, level, unit and
                // country.
                row["Titulo"] = PreencherTagsTrilhaMandatoria(traducaoTag.TituloTrilha, item.Usuario);
                row["Status"] = item.StatusTrilha;
                row["Progresso"] = item.Progresso;
                row["TotalConteudos"] = item.TotalConteudosTrilha;
                row["TotalConcluidos"] = item.TotalConcluidosTrilha;
                row["TotalPendentes"] = item.TotalConteudosPendentesTrilha;


                table.Rows.Add(row);
            }
            
            // With no rows, nothing is loaded and the sheet keeps only its headers.
            if (table.Rows.Count > 0)
            {
                // The false argument stops a header row from being written, so the first data row
                // lands on row 7, right under the row-6 titles.
                worksheet.Cells["A7"].LoadFromDataTable(table, false);
            }
        }

        /// <summary>
        /// Fills the detailed view. It fetches rows from the report service, inserts
        /// department-level columns into the template when any row has levels, then loads a
        /// DataTable at A7 whose column order sets where each value lands.
        /// </summary>
        private void PreencherDados(ExcelWorksheet worksheet, FiltroRelatorioTrilhasDTO filtros)
        {
            var linhas = _servicoRelatoriosTrilha.ObterUsuariosRelatorioDetalhado(filtros);

            // Columns are inserted only when some row has levels. The inserted count and the
            // table's dep_nivel columns both come from the first such row, so the two stay
            // aligned.
            if (linhas.Any(x => x.DepartamentoNiveis.Any()))
                AdicionarColunasDepartamentoNivel(worksheet, linhas.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis, 7, "#00B050");            

            var existeDepartamentoNivel = linhas.Any(x => x.DepartamentoNiveis.Any());
            var departamentoNivelMaximo = existeDepartamentoNivel ? linhas.First(x => x.DepartamentoNiveis.Any()).DepartamentoNiveis.Count() : 0;

            // Columns are untyped except Nota, Prazo and DiasRestantes, which are int so they
            // reach the sheet as numbers.
            var table = new DataTable("Geral");

            // PADRÃO
            table.Columns.Add("Matricula");
            table.Columns.Add("Documento");
            table.Columns.Add("Nome");
            table.Columns.Add("Email");
            table.Columns.Add("Empresa");
            table.Columns.Add("CentroCusto");

            for (int i = 0; i < departamentoNivelMaximo; i++)
            {
                table.Columns.Add("dep_nivel_" + i.ToString());
            }

            table.Columns.Add("Cargo");
            table.Columns.Add("Nivel");
            table.Columns.Add("Unidade");
            table.Columns.Add("Pais");
            table.Columns.Add("Estado");
            table.Columns.Add("Cidade");
            table.Columns.Add("Situacao");
            table.Columns.Add("DataAdmissao");
            table.Columns.Add("FatorExposicao");
            table.Columns.Add("VinculoTrilha");
            table.Columns.Add("Inscricao");
            table.Columns.Add("DocumentoLider");
            table.Columns.Add("MatriculaLider");
            table.Columns.Add("NomeLider");
            table.Columns.Add("EmailLider");

            // CURSO
            table.Columns.Add("Subtrilha");
            table.Columns.Add("TipoConteudo");
            table.Columns.Add("TituloConteudo");
            table.Columns.Add("PreRequisito");
            table.Columns.Add("MandatorioExtra");
            table.Columns.Add("Status");
            table.Columns.Add("Nota", typeof(int));
            table.Columns.Add("Prazo", typeof(int));
            table.Columns.Add("DiasRestantes", typeof(int));
            table.Columns.Add("AvaliacaoPre");
            table.Columns.Add("AvaliacaoPos");
            table.Columns.Add("Pesquisas");

            //PREENCHIMENTO DA TABELA
            var ids = linhas.Select(item => item.IdUsuario).Distinct().ToList();
            // Same lookup as in the consolidated view: built once from the current language and
            // the distinct user ids, then queried per row.
            var cacheOrgaoResponsavel = new CacheOrgaoResponsavel(_idiomaCorrente.Id, ids);

            foreach (var item in linhas)
            {
                var row = table.NewRow();

                //PADRÃO
                row["Matricula"] = item.Matricula;
                row["Documento"] = item.Documento;
                row["Nome"] = item.Nome;
                row["Email"] = item.Email;
                row["Empresa"] = item.Empresa;
                row["CentroCusto"] = string.IsNullOrWhiteSpace(item.CentroCusto) ? string.Empty : item.CentroCusto;
                
                // A row with no levels, fewer levels than the count, or a level equal to the text
                // "null" gets an empty cell at that position.
                for (int i = 0; i < departamentoNivelMaximo; i++)
                {
                    var dn = item.DepartamentoNiveis;
                    if (!dn.Any())
                    {
                        row["dep_nivel_" + i.ToString()] = "";
                        continue;
                    }
                    if (dn.Count() <= i)
                    {
                        row["dep_nivel_" + i.ToString()] = "";
                        continue;
                    }
                    if (item.DepartamentoNiveis[i] == "null")
                    {
                        row["dep_nivel_" + i.ToString()] = "";
                        continue;
                    }
                    row["dep_nivel_" + i.ToString()] = item.DepartamentoNiveis[i];
                }

                row["Cargo"] = item.Cargo;
                row["Nivel"] = item.Nivel;
                row["Unidade"] = item.Unidade;
                row["Pais"] = item.Pais;
                row["Estado"] = item.Estado;
                row["Cidade"] = item.Cidade;
                row["Situacao"] = item.Situacao;
                row["DataAdmissao"] = item.DataAdmissao.ToShortDateString();
                row["FatorExposicao"] = cacheOrgaoResponsavel.ObtenhaOrgaoResponsavel(item.IdUsuario);
                // Text comes from the "atual" or "historico" resource in the current language,
                // depending on VinculoTrilhaAtual.
                row["VinculoTrilha"] = item.VinculoTrilhaAtual ? this.ObterResource("atual") : this.ObterResource("historico");
                row["Inscricao"] = item.Inscricao.ToShortDateString();
                row["DocumentoLider"] = item.LiderDocumento;
                row["MatriculaLider"] = item.LiderMatricula;
                row["NomeLider"] = item.LiderNome;
                row["EmailLider"] = item.LiderEmail;
                row["Subtrilha"] = item.Subtrilha;
                row["TipoConteudo"] = item.TipoConteudoTrilha;
                row["TituloConteudo"] = item.TituloConteudo;
                row["PreRequisito"] = item.Requisito;
                // Fixed Portuguese text, not a resource, so it does not follow the selected
                // language.
                row["MandatorioExtra"] = item.Mandatorio ? "Mandatório" : "Extra";
                row["Status"] = item.StatusConteudo;
                // A missing grade, deadline or remaining-days value is written as 0, not left
                // empty.
                row["Nota"] = item.Nota ?? 0;
                row["Prazo"] = item.PrazoDeRealizacao ?? 0;
                row["DiasRestantes"] = item.DiasRestantes ?? 0;

                // The dot is turned into a comma before parsing as pt-BR. The result is shown with
                // two decimals, for example "7.5" becomes "7,50" under a comma-decimal culture. A blank value gives an empty cell, and text that does not
                // parse gives the "NA" resource.
                row["AvaliacaoPre"] = string.IsNullOrWhiteSpace(item.AvaliacaoPre) ? string.Empty : decimal.TryParse(item.AvaliacaoPre.Replace(".", ","), System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("pt-BR"), out var avaliacaoPre) ? avaliacaoPre.ToString("F2") : this.ObterResource("NA");

                // Same conversion as AvaliacaoPre. It needs its own out variable because both are
                // declared in the same loop body.
                row["AvaliacaoPos"] = string.IsNullOrWhiteSpace(item.AvaliacaoPos) ? string.Empty : decimal.TryParse(item.AvaliacaoPos.Replace(".", ","), System.Globalization.NumberStyles.Number, new System.Globalization.CultureInfo("pt-BR"), out var avaliacaoPos) ? avaliacaoPos.ToString("F2") : this.ObterResource("NA");

                row["Pesquisas"] = item.Pesquisas.ToString();
                table.Rows.Add(row);
            }

            // Column 13 is counted after any department-level columns have been inserted, so the
            // column it sizes moves when levels exist.
            worksheet.Column(13).Width = 13;

            // An empty result leaves the template headers and the inserted columns without data.
            if (table.Rows.Count > 0)
            {
                worksheet.Cells["A7"].LoadFromDataTable(table, false);
            }
        }
        
        /// <summary>
        /// Inserts one column per department level at startColumn, shifting existing columns right,
        /// then styles rows 5 and 6 like a band header, extends medium borders on rows 2, 4, 5 and
        /// 6 across the new columns, and labels row 6.
        /// </summary>
        private void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, string[] departamentoNiveis, int startColumn, string corRGB)
        {
            // Insere as colunas no local correto
            var columns = departamentoNiveis.Count();
            // With 3 levels and startColumn 7, columns 7 to 9 are inserted and the former column 7
            // moves to 10.
            worksheet.InsertColumn(startColumn, columns);
            
            var cor = System.Drawing.ColorTranslator.FromHtml(corRGB);

            // Aplica estilos a new columns
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.Font.Bold = true;
            // Rows 5 and 6 of the new columns get bold white text on the given colour, but no text
            // is written on row 5.
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.Fill.BackgroundColor.SetColor(cor);
            worksheet.Cells[5, startColumn, 6, startColumn + columns - 1].Style.Font.Color.SetColor(Color.White);
            worksheet.Cells[2, startColumn, 2, startColumn + columns - 1].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[2, startColumn, 2, startColumn + columns - 1].Style.Border.Top.Color.SetColor(Color.Black);
            worksheet.Cells[4, startColumn, 4, startColumn + columns - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[4, startColumn, 4, startColumn + columns - 1].Style.Border.Bottom.Color.SetColor(Color.Black);
            worksheet.Cells[5, startColumn, 5, startColumn + columns - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[5, startColumn, 5, startColumn + columns - 1].Style.Border.Bottom.Color.SetColor(Color.Black);
            worksheet.Cells[6, startColumn, 6, startColumn + columns - 1].Style.Border.Bottom.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[6, startColumn, 6, startColumn + columns - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            // Preenche
            var cell = startColumn;
            // label counts from 0 while cell walks the inserted columns, so column 7 gets the
            // "dep_nivel_0" resource, column 8 gets "dep_nivel_1", and so on.
            var label = 0;
            while (cell < startColumn + columns)
            {
                worksheet.Cells[5, cell].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.Cells[6, cell].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);                
                worksheet.SetValue(6, cell, this.ObterResource("dep_nivel_" + label.ToString()));
                cell++;
                label++;
            }
        }
        
        /// <summary>
        /// Replaces each of five tag texts, supplied by the configuration service, with the user's
        /// value. If CargoUsuario is "Analista", every occurrence of the CARGO tag in the title
        /// becomes "Analista".
        /// </summary>
        private string PreencherTagsTrilhaMandatoria(string textoTag, IRelConsolidadoTrilhasUsuario usuario)
        {
            // A null user value turns its tag into an empty string rather than leaving the tag
            // text in the title.
            var cargo = (usuario.CargoUsuario ?? string.Empty);
            textoTag = textoTag.Replace(_servicoConfiguracoesTrilhaMandatoria.ObterModeloTag(eListaTagsSuportadas.CARGO), cargo);

            // Uses DepartamentoNiveis, a single string, not the DepartamentoNiveisList array that
            // fills the department columns.
            var departamento = (usuario.DepartamentoNiveis ?? string.Empty);
            textoTag = textoTag.Replace(_servicoConfiguracoesTrilhaMandatoria.ObterModeloTag(eListaTagsSuportadas.DEPARTAMENTO), departamento);

            var nivel = (usuario.NivelUsuario ?? string.Empty);
            textoTag = textoTag.Replace(_servicoConfiguracoesTrilhaMandatoria.ObterModeloTag(eListaTagsSuportadas.NIVEL_CARGO), nivel);

            var unidade = (usuario.UnidadeUsuario ?? string.Empty);
            textoTag = textoTag.Replace(_servicoConfiguracoesTrilhaMandatoria.ObterModeloTag(eListaTagsSuportadas.UNIDADE), unidade);

            var pais = (usuario.Pais ?? string.Empty);
            textoTag = textoTag.Replace(_servicoConfiguracoesTrilhaMandatoria.ObterModeloTag(eListaTagsSuportadas.PAIS), pais);

            return textoTag;
        }

        private string ObterResource(string resourceName)
        {
            // Looks a resource up by name and the current language's Sigla, so the result follows
            // whichever language Exportar chose last.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla).ResourceValue;
        }

        /// <summary>
        /// Carries the filters, the fetched consolidated rows and the column ranges of the header
        /// bands between ObterDadosConsolidados, PreencherCabecalhoConsolidado and
        /// PreencherDadosConsolidado.
        /// </summary>
        private class DadosConsolidados
        {
            public FiltroRelatorioTrilhasDTO Filtros { get; set; }

            public Trilha Trilha { get; set; }

            public IEnumerable<IRelConsolidadoTrilhas> Relatorio { get; set; }

            public IEnumerable<IRelConsolidadoTrilhasMandatorias> RelatorioTrilhaMandatoria { get; set; }

            public bool TemConteudoIndividual { get; set; }

            public int TotalSubTrilhas { get; set; }

            /// <summary>
            /// Each Inicio and Fim pair is an inclusive 1-based column range used for a row-5 band.
            /// Only the user, leader and tracking ranges are filled in this class.
            /// </summary>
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
    }
}
