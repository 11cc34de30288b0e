using System;
using System.Drawing;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Config;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Helpers;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;
using OfficeOpenXml;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.RelCursoOnline;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        private readonly IRepositorioUsuarioAtributoAdicional _repositorioUsuarioAtributoAdicional;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IServicoUsuariosQueOUsuarioPodeVerLms _servicoUsuariosQueOUsuarioPodeVer;
        private readonly IRepositorioRelatorioCursoOnlineCursos _repositorioRelatorioCursoOnlineCursos;
        private readonly IRepositorioRelatorioCursoOnlineUsuarios _repositorioRelatorioCursoOnlineUsuarios;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        private readonly IteratorRelCursoOnline _iteratorRelCursoOnline;
        private FiltrosRelatorioCursosDTO _filtros;
        private static IIdioma _idiomaCorrente;
        private const int NUMEROMAXIMODELINHAS = 500000;
        
        private Infra.GerenciadorDeArquivos _gerenciadorDeArquivos;
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        public ServicoExportarCursoOnline(IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioRelatorioCursoOnlineCursos repositorioRelatorioCursoOnlineCursos,
            IRepositorioRelatorioCursoOnlineUsuarios repositorioRelatorioCursoOnlineUsuarios, IRepositorioCursoOnline repositorioCursoOnline,
            IRepositorioIdioma repositorioIdioma, IRepositorioPublicoAlvo repositorioPublicoAlvo,
            IServicoUsuariosQueOUsuarioPodeVerLms servicoUsuariosQueOUsuarioPodeVer,
            IRepositorioUsuarioAtributoAdicional repositorioUsuarioAtributoAdicional,
            IRepositorioConfiguracao repositorioConfiguracao,
            IServicoGerenciadorLogoCliente servicoGerenciadorLogoCliente)
        {
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioUsuario = repositorioUsuario;
            _repositorioRelatorioCursoOnlineCursos = repositorioRelatorioCursoOnlineCursos;
            _repositorioRelatorioCursoOnlineUsuarios = repositorioRelatorioCursoOnlineUsuarios;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioIdioma = repositorioIdioma;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _servicoUsuariosQueOUsuarioPodeVer = servicoUsuariosQueOUsuarioPodeVer;
            _repositorioUsuarioAtributoAdicional = repositorioUsuarioAtributoAdicional;
            _repositorioConfiguracao = repositorioConfiguracao;
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _gerenciadorDeArquivos = new Infra.GerenciadorDeArquivos();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        /// <summary>
        /// Report entry point for one view ("Treinamentos", "Turmas" or "Usuarios"); any other view
        /// name throws ArgumentOutOfRangeException. The filters object passed in is changed in
        /// place and kept in _filtros, so the caller sees the adjusted dates afterwards.
        /// </summary>
        public RelatorioCursoOnlineDTO Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma, out string extensao)
        {
            // An unknown idIdioma falls back to the first language in the repository; the static
            // field is shared by every instance, so the last export sets the language for all of
            // them.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();
            filtros.IdIdioma = _idiomaCorrente.Id;
            var nomeTemaUsuarioLogado = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
            var imagemUsuario = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTemaUsuarioLogado, eTipoProjetoLogoCliente.Brasil);
            // Moves the end date to 23:59:59 of the same day so the whole last day is included; a
            // 10/03 00:00 input becomes 10/03 23:59:59. This runs before the flag check, so on the
            // new-field path a non-null DataFim overwrites this adjusted value.
            if (filtros.DataRealiazacaoAte != null)
                filtros.DataRealiazacaoAte = filtros.DataRealiazacaoAte.Value.AddHours(23).AddMinutes(59).AddSeconds(59);

            var usarFiltroNovoDeData = _repositorioConfiguracao.ObterConfiguracao("UsoFlagRelatorioCursoOnLineUsuarioNovo");
            var usoNovosCamposDataRelatorioCursoOnline = _repositorioConfiguracao.ObterConfiguracao("UsoNovosCamposDataRelatorioCursoOnline");
            // Unlike the other flag, this setting is read without a null check, so it must exist
            // in the configuration.
            var adicionarColunasInformacoesScorm = _repositorioConfiguracao.ObterConfiguracao("RelatorioCursoOnlineAdicionarColunasInformacoesScorm").Valor.ToUpper() == "TRUE";
            // A missing "UsoNovosCamposDataRelatorioCursoOnline" setting counts as "FALSE"; the
            // comparison is case-insensitive because of ToUpper.
            var usoFlagRelatorioCursoOnlineNovo = usoNovosCamposDataRelatorioCursoOnline != null
                ? usoNovosCamposDataRelatorioCursoOnline.Valor.ToUpper()
                : "FALSE";

            var retorno = new RelatorioCursoOnlineDTO();
            // With the new date fields enabled, DataInicio/DataFim take over the realization range
            // only when filled; otherwise the realization range is copied back into them, so both
            // pairs always agree after this block.
            if (usoFlagRelatorioCursoOnlineNovo == "TRUE")
            {
                filtros.UsarFiltroNovoDeData = true;
                if (filtros.DataInicio != null)
                {
                    filtros.DataRealiazacaoDe = filtros.DataInicio;
                }

                if (filtros.DataFim != null)
                {
                    filtros.DataRealiazacaoAte = filtros.DataFim;
                }
            }
            else
            {
                filtros.UsarFiltroNovoDeData = false;
                filtros.DataFim = filtros.DataRealiazacaoAte;
                filtros.DataInicio = filtros.DataRealiazacaoDe;
            }

            // Set before the switch because the data loaders (ObterAbaTreinamentos,
            // ObterDadosAbaTurmas and the user dictionaries) take no parameters.
            _filtros = filtros;
            extensao = ".xlsx";

            switch (visao)
            {
                case "Treinamentos":
                    // usarFiltroNovoDeData is dereferenced without a null check in every view, so
                    // the "UsoFlagRelatorioCursoOnLineUsuarioNovo" setting must exist.
                    if (usarFiltroNovoDeData.Valor.ToUpper() == "TRUE")
                    {
                        retorno.Dados = RetornarRelatorioCursoOnLineTreinamentoNovo(filtros, imagemUsuario);
                        retorno.Extensao = extensao;
                        return retorno;
                    }

                    // Legacy path: fills a workbook template resolved from the configured path;
                    // Worksheets[1] is the first sheet, since the EPPlus collection is 1-based.
                    string pathTreinamento = Path.GetFullPath(Configuracoes.TemplateCursoOnlineTreinamentos);
                    retorno.Dados = ExcelReport.GenerateReport(pathTreinamento, workbook =>
                    {
                        var worksheetData = workbook.Worksheets[1];

                        PreencherCabecalho(worksheetData, imagemUsuario);

                        var abaTreinamentos = ObterAbaTreinamentos();
                            
                        PreencherAbaTreinamentos(worksheetData, abaTreinamentos);
                    });
                    retorno.Extensao = extensao;
                    return retorno;
                case "Turmas":
                    if (usarFiltroNovoDeData.Valor.ToUpper() == "TRUE")
                    {
                        retorno.Dados = RetornarRelatorioCursoOnLineTurmaNovo(filtros, imagemUsuario);
                        retorno.Extensao = extensao;
                        return retorno;
                    }

                    string pathTurma = Path.GetFullPath(Configuracoes.TemplateCursoOnlineTurmas);
                    retorno.Dados = ExcelReport.GenerateReport(pathTurma, workbook =>
                    {
                        var worksheetData = workbook.Worksheets[1];

                        PreencherCabecalho(worksheetData, imagemUsuario);

                        var dadosAbaTurmas = ObterDadosAbaTurmas();

                        PreencherAbaTurmas(worksheetData, dadosAbaTurmas);
                    });
                    retorno.Extensao = extensao;
                    return retorno;
                case "Usuarios":
                    // The template path is resolved before the flag check, so it is computed even
                    // when the new builder ignores it.
                    string pathUsuario = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuarios);

                    if (usarFiltroNovoDeData.Valor.ToUpper() == "TRUE")
                    {
                        // This builder sets extensao itself through the out parameter instead of
                        // the ".xlsx" assigned above.
                        return RetornarRelatorioCursoOnLineUsuarioNovo(filtros, imagemUsuario, out extensao, adicionarColunasInformacoesScorm);
                    }

                    retorno.Dados = GerarRelatorioCursoOnlineUsuario(imagemUsuario, pathUsuario);
                    retorno.Extensao = extensao;
                    return retorno;
                default:
                    throw new ArgumentOutOfRangeException("visao");
            }
        }

        /// <summary>
        /// Writes the user-view header row (row 5): the fixed columns come first, then one column
        /// per additional user attribute, in the order ObterColunasCamposDinamicosUsuario returns
        /// them.
        /// </summary>
        private byte[] GerarRelatorioCursoOnlineUsuario(Image logoCliente, string template)
        {
            var bytes = ExcelReport.GenerateReport(template, workbook =>
            {
                var worksheetData = workbook.Worksheets[1];

                PreencherCabecalho(worksheetData, logoCliente);

                var colunasDinamicas = ObterColunasCamposDinamicosUsuario().ToList();

                var dicRelatorioUsuario = ObterDicionarioCursoOnlineUsuario();
                var dicRelatorioUsuariosColunasCamposDinamicos = ObterDicionarioColunasDinamicasCursoOnlineUsuario();

                var contadorColunasFixas = dicRelatorioUsuario.Count;
                var contadorColunasDinamicas = colunasDinamicas.Count;
                var totalColunas = contadorColunasFixas + contadorColunasDinamicas;

                // Columns are 1-based, so the fixed dictionary must be keyed 1..Count. For
                // example, 10 fixed and 3 dynamic columns give column 11 the first attribute id
                // (indice 1, list position 0).
                for (var indexColuna = 1; indexColuna <= totalColunas; indexColuna++)
                {
                    if (indexColuna <= contadorColunasFixas)
                    {
                        worksheetData.Cells[5, indexColuna].Value = dicRelatorioUsuario[indexColuna];
                    }
                    else
                    {
                        var indice = indexColuna - contadorColunasFixas;

                        var idUsuarioAtributoAdicional = colunasDinamicas[indice - 1];

                        // Every attribute id returned as a dynamic column must be present in this
                        // dictionary, or the lookup throws KeyNotFoundException.
                        worksheetData.Cells[5, indexColuna].Value = dicRelatorioUsuariosColunasCamposDinamicos[idUsuarioAtributoAdicional];
                    }
                }

                // Font size is applied to the whole header range only after all titles are
                // written, so it covers both fixed and dynamic columns.
                worksheetData.Cells[5, 1, 5, totalColunas].Style.Font.Size = 12;
            });

            return bytes;
        }
    }
}
