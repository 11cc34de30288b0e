/*
 * Builds a training participation and hours Excel workbook from a template and returns it as
 * bytes. The template depends on the requested view ("Detalhado" or "Consolidado") and on whether
 * the user is a manager. Exportar resolves the language, the logged-in user, the client logo and
 * the audience-restricted user ids. It then hands the sheets to a
 * ServicoOrquestradorRelatorioHorasParticipacao, which fills the data. PreencherCabecalho and
 * ObterResource both read _idiomaCorrente, so Exportar sets the language before any header is
 * written. The consolidated views work on a per-user temporary copy of the template, and that
 * folder is removed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.aplicacao.Utilitarios;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.survey.dominio.Repositorios;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using Image = System.Drawing.Image;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public class ServicoExportarParticipacao : IExportarParticipacao
    {
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioAvaliacaoPesquisa _repositorioAvaliacaoPesquisa;
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        /// <summary>
        /// Set in the constructor and replaced on every Exportar call. Resource lookups made
        /// afterwards follow the language of the latest call.
        /// </summary>
        private IIdioma _idiomaCorrente;
        /// <summary>
        /// Position passed to the Worksheets indexer to pick the sheet that both consolidated views
        /// fill.
        /// </summary>
        private const int TAB_SHEET_TRILHA_DETALHADA = 1;
        /// <summary>
        /// Temporary template copies are kept under the process's working directory at construction
        /// time.
        /// </summary>
        private ArquivosUtil _utilitarioDeArquivos;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;
        private readonly IServicoUsuarioHierarquiaLMS _servicoUsuarioHierarquiaLMS;
        /// <summary>
        /// Range(3, 12) yields rows 3 through 14, the header rows whose labels PreencherCabecalho
        /// translates.
        /// </summary>
        private readonly int[] HeaderRange = Enumerable.Range(3, 12).ToArray();

        public ServicoExportarParticipacao(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IRepositorioIdioma repositorioIdioma, IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioCursoOnline repositorioCursoOnline, IRepositorioUsuario repositorioUsuario,
            IRepositorioAvaliacaoPesquisa repositorioAvaliacaoPesquisa,
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            IServicoDespesaTurma servicoDespesaTurma, IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente,
            IServicoUsuarioHierarquiaLMS servicoUsuarioHierarquiaLMS)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioIdioma = repositorioIdioma;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioUsuario = repositorioUsuario;
            _repositorioAvaliacaoPesquisa = repositorioAvaliacaoPesquisa;
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _servicoDespesaTurma = servicoDespesaTurma;
            _utilitarioDeArquivos = new ArquivosUtil(Directory.GetCurrentDirectory());
            // The default language is the repository's first language. The fallback runs only when
            // that first element is null.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
            _servicoUsuarioHierarquiaLMS = servicoUsuarioHierarquiaLMS;
        }

        public byte[] Exportar(FiltrosRelatorioHorasParticipacoesDTO filtros, string visao, int idIdioma, int idUsuarioLogado)
        {
            // A requested id that matches no language falls back to the repository's first
            // language.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();

            // The user is loaded from filtros.IdUsuarioLogado, while the restriction query below
            // uses the idUsuarioLogado parameter.
            var usuarioLogado = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado);
            var nomeTema = usuarioLogado.Posicao?.Empresa.NomeTema;
            var logoCliente = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTema, eTipoProjetoLogoCliente.ElearningLMS);
            // The allowed-ids query and the flag go together to all three fill methods of the
            // detailed view, but not to the consolidated ones.
            var idsDosUsuariosRestritosPorPublico = _repositorioUsuario.ObterQueryIdUsuariosPermitidosRestricao(idUsuarioLogado);
            var possuiRestritosPorPublico = usuarioLogado.PossuiRestritosPorPublico();
            // Local copy captured by the GenerateReport callback.
            var idioma = _idiomaCorrente;
            if (filtros.EhGestor)
            {
                // Appends to the caller's DTO. The same filtros object passed twice would carry
                // the subordinate ids twice.
                filtros.IdsLiderados.AddRange(_servicoUsuarioHierarquiaLMS.ObterIdsDosLideradosAtivos(filtros.IdUsuarioLogado));
            }
            // Built per call so the orchestrator uses the language just resolved.
            var orquestradorRelatorioHorasParticipacao = new ServicoOrquestradorRelatorioHorasParticipacao(_repositorioGlobalizationResources,
                _repositorioIdioma, _repositorioCursoPresencial, _repositorioCursoOnline, _repositorioUsuario,
                _repositorioAvaliacaoPesquisa, _repositorioAvaliacaoPesquisaResposta, _servicoDespesaTurma,
                _idiomaCorrente);

            // String match is exact and case-sensitive. Any other value ends in
            // ArgumentOutOfRangeException.
            switch (visao)
            {
                case "Detalhado":
                    {
                        // Path.GetFullPath resolves a relative configured path against the current
                        // working directory.
                        var templateRelatorio = filtros.EhGestor 
                            ? Path.GetFullPath(Configuracoes.TemplateParticipacoesTreinamentosHorasAssincronoVisaoGestor) 
                            : Path.GetFullPath(Configuracoes.TemplateParticipacoesTreinamentosHoras);

                        // The callback looks up three sheets by name. Each one receives the header
                        // first, then its data.
                        return ExcelReport.GenerateReport(templateRelatorio, workbook =>
                        {
                            // Worksheet 1 - Presencial
                            var presencial = workbook.Worksheets["Indicadores-Presenciais"];
                            // The translated label fills the {0} slot of the report title.
                            PreencherCabecalho(presencial, logoCliente, ObterResource("presenciais"));

                            orquestradorRelatorioHorasParticipacao.PreencherIndicadoresPresenciais(presencial, filtros, idioma.Id,
                                idsDosUsuariosRestritosPorPublico, possuiRestritosPorPublico);


                            // Worksheet 2 - Online
                            var online = workbook.Worksheets["Indicadores-Online"];
                            PreencherCabecalho(online, logoCliente, ObterResource("Online"));

                            orquestradorRelatorioHorasParticipacao.PreencherIndicadoresOnline(online, filtros,
                                idsDosUsuariosRestritosPorPublico, possuiRestritosPorPublico);


                            // Worksheet 3 - Treinamentos
                            var treinamentos = workbook.Worksheets["Treinamentos"];
                            // No label is passed, so the title's {0} becomes empty.
                            PreencherCabecalho(treinamentos, logoCliente);

                            orquestradorRelatorioHorasParticipacao.PreencherIndicadoresTreinamentos(treinamentos, filtros,
                                idsDosUsuariosRestritosPorPublico, possuiRestritosPorPublico);
                        });
                    }

                case "Consolidado":
                    {
                        
                        if (filtros.EhGestor)
                        {
                            var templateRelatorio = Path.GetFullPath(Configuracoes.TemplateParticipacoesTreinamentoHorasConsolidadoAssicronoVisaoGestor);

                            // Copies the template into a folder keyed by the user id, so the
                            // template itself is never written to.
                            using (var stream = _utilitarioDeArquivos.ObtenhaCopiaDoTemplate(filtros.IdUsuarioLogado, "Relatorio_Consolidado_{0}.xlsx", templateRelatorio))
                            using (var package = new ExcelPackage(stream))
                            {
                                // The copy is already in memory, so its folder can go now.
                                _utilitarioDeArquivos.RemovaDiretorioDeArquivosTemporario(filtros.IdUsuarioLogado);
                                var workbook = package.Workbook;
                                var worksheetDetalhado = workbook.Worksheets[TAB_SHEET_TRILHA_DETALHADA];
                                // Empty label, and the header rows 3 to 14 keep their template
                                // text untranslated.
                                PreencherCabecalho(worksheetDetalhado, logoCliente, "", false);
                                orquestradorRelatorioHorasParticipacao.PreenchaDadosHorasParticipacoesConsolidadoVisaoGestor(worksheetDetalhado, filtros);
                                return package.GetAsByteArray();
                            }
                        }
                        else
                        {
                            // Non-manager path, where the temporary folder is removed in a finally
                            // block.
                            return RetornarRelatorioParticipacoesHorasConsolidado(filtros, logoCliente, orquestradorRelatorioHorasParticipacao);
                        }
                    }

                default:
                    throw new ArgumentOutOfRangeException(nameof(visao));
            }
        }

        private void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente, string label = "", bool buscarResources = true)
        {
            // The title resource is used as a format string. A missing resource yields an empty
            // title.
            worksheet.SetValue("B1", string.Format(ObterResource("relatorioParticipacoesTreinamentosCursosTitulo"), label));
            // Uses the server clock and the thread's culture for the short date.
            worksheet.SetValue("H1", $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
            // The logo is resized with 255 and 88 before being placed.
            var logo = logoCliente.Redimensionar(255, 88);
            var logoPictureCliente = (ExcelDrawing)worksheet.Drawings.AddPicture("logoCliente", logo);
            // EPPlus SetPosition takes pixel offsets from the top and left. The top offset centres
            // the logo around 44 pixels: height 88 gives 0, height 60 gives 14.
            logoPictureCliente.SetPosition(44 - logo.Height / 2, 1);

            // Traduzir dinamicamente os textos de resource do cabecalho
            if (buscarResources)
            {
                // Every non-empty cell in rows 3 to 14, up to the last used column, is renamed to
                // a resource key (camel case, then Resourcefy) and overwritten with its
                // translation. A key with no resource leaves the cell empty.
                HeaderRange.Each(row =>
                {
                    Enumerable.Range(1, worksheet.Dimension.End.Column).Each(column =>
                    {
                        var text = worksheet.Cells[row, column].GetValue<string>();
                        if (text.IsNotNullOrEmpty())
                        {
                            var resource = text.ToCamelCase().Resourcefy();
                            var translation = ObterResource(resource);
                            worksheet.SetValue(row, column, translation);
                        }
                    });
                });
            }
        }

        private byte[] RetornarRelatorioParticipacoesHorasConsolidado(FiltrosRelatorioHorasParticipacoesDTO filtros, Image logoCliente, ServicoOrquestradorRelatorioHorasParticipacao orquestradorRelatorioHorasParticipacao)
        {
            try
            {
                // Template for the non-manager consolidated view.
                var templateRelatorio = Path.GetFullPath(Configuracoes.TemplateParitipacoesTreinamentoHorasConsolidadoAssicrono);

                // Same per-user copy as the manager branch. Here the folder stays until the
                // finally block, since the orchestrator also receives the file utility.
                using (var stream = _utilitarioDeArquivos.ObtenhaCopiaDoTemplate(filtros.IdUsuarioLogado, "Relatorio_Consolidado_{0}.xlsx", templateRelatorio))
                using (var package = new ExcelPackage(stream))
                {
                    var workbook = package.Workbook;
                    var worksheetDetalhado = workbook.Worksheets[TAB_SHEET_TRILHA_DETALHADA];
                    var treinamentos = workbook.Worksheets["Treinamentos"];
                    PreencherCabecalho(treinamentos, logoCliente);
                    // The orchestrator gets the whole workbook and fills sheets itself, unlike the
                    // detailed view, which passes single sheets.
                    orquestradorRelatorioHorasParticipacao.PreencherDadosHorasParticipacoesConsolidado(workbook, filtros, _utilitarioDeArquivos);
                    return package.GetAsByteArray();
                }
            }
            finally
            {
                // Runs even when filling throws, so a failed export leaves no temporary folder for
                // that user.
                _utilitarioDeArquivos.RemovaDiretorioDeArquivosTemporario(filtros.IdUsuarioLogado);
            }
        }

        /// <summary>
        /// Looks the name up in the current language by its Sigla. When nothing is found it returns
        /// an empty string instead of null.
        /// </summary>
        public string ObterResource(string resourceName)
        {
            var resource = _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla);
            return resource?.ResourceValue ?? string.Empty;
        }
    }
}
