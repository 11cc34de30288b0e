/*
 * Builds the online-course reports as Excel workbooks in three views chosen by name: one row per
 * course ("Treinamentos"), per course class ("Turmas") or per user enrolment ("Usuarios").
 * Exportar resolves the language, the client logo and the date range, and stores the filters in
 * _filtros and the language in _idiomaCorrente. Then, per view, a configuration flag picks either
 * the older builders or the newer ones. The older builders load repository rows and aggregate them
 * in memory with LINQ before writing into a template; the newer ones take pre-aggregated rows from
 * repository queries or iterators. On the newer user path, rows are streamed into DataTables that
 * are written to a new workbook every 500000 rows through GerenciadorDeArquivos, and the result is
 * one .xlsx or a .zip of several. The Obter helpers read _filtros and _idiomaCorrente, so they
 * give meaningful results only after Exportar has set them.
 */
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
using System.Collections.Generic;
using System.Globalization;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using System.Data;
using OfficeOpenXml.Style;
using br.ixvanor.produto.core.infra.Log;
using br.ixvanor.produto.core.infra.Extensions;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using Castle.Windsor;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Image = System.Drawing.Image;
using OfficeOpenXml.Drawing;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico;
using static br.ixvanor.produto.core.enumerador.Enumeradores;
using br.ixvanor.produto.geradorderelatorios.Infra;
using br.ixvanor.produto.lms.dominio.Utilitarios;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using Configuracoes = br.ixvanor.produto.core.dominio.Core.Infra.Configuracoes;
using ICSharpCode.SharpZipLib.Zip;
using NHibernate.Linq;
using System.Linq.Expressions;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Attribute rows per user; ObterListaAtributosAdicionais loads them, and each row is
        /// matched to its user by Usuario.Id when a sheet row is written.
        /// </summary>
        private readonly IRepositorioUsuarioAtributoAdicional _repositorioUsuarioAtributoAdicional;
        /// <summary>
        /// Source of the translated labels; ObterResource looks entries up by name and the Sigla of
        /// the current language.
        /// </summary>
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioIdioma _repositorioIdioma;
        /// <summary>
        /// Supplies the query of users the logged-in manager may see; ObterRegistrosDosUsuarios
        /// inner-joins records to it, so records of other users do not reach the older builders.
        /// </summary>
        private readonly IServicoUsuariosQueOUsuarioPodeVerLms _servicoUsuariosQueOUsuarioPodeVer;
        /// <summary>
        /// Course-level report rows, the base of the older Treinamentos and Turmas sheets; it also
        /// supplies the department levels and the pre-aggregated rows of the newer builders.
        /// </summary>
        private readonly IRepositorioRelatorioCursoOnlineCursos _repositorioRelatorioCursoOnlineCursos;
        /// <summary>
        /// User-level report rows; ObterRegistrosDosUsuarios queries it both as the main source and
        /// again inside its last-round and department subqueries.
        /// </summary>
        private readonly IRepositorioRelatorioCursoOnlineUsuarios _repositorioRelatorioCursoOnlineUsuarios;
        /// <summary>
        /// Queried inside the origin and target-audience filters to test whether a course carries
        /// one of the selected ids.
        /// </summary>
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        /// <summary>
        /// Holds the feature flags read by Exportar and RetornarRelatorioCursoOnLineUsuarioNovo;
        /// their values are compared to "TRUE" after ToUpper, so the stored text is
        /// case-insensitive.
        /// </summary>
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        private readonly IteratorRelCursoOnline _iteratorRelCursoOnline;
        /// <summary>
        /// Filters of the current export, assigned by Exportar after its date adjustments; the
        /// older builders and the query helpers read them from here rather than taking a parameter.
        /// </summary>
        private FiltrosRelatorioCursosDTO _filtros;
        /// <summary>
        /// Language used for resource lookups and for the IdIdioma filters; the constructor sets a
        /// default, and Exportar replaces it with the requested language.
        /// </summary>
        private IIdioma _idiomaCorrente;
        /// <summary>
        /// Rows per workbook on the newer user paths: when a DataTable reaches this count, it is
        /// written to its own file and a new table is started. For example, 1,200,000 records give
        /// files of 500000, 500000 and 200000 rows, returned together as a zip.
        /// </summary>
        private const int NUMEROMAXIMODELINHAS = 500000;
        
        /// <summary>
        /// Collects the workbooks written by GereArquivo; its TotalDeArquivosGerados decides
        /// between returning one xlsx and a zip. It is created once per instance, in the
        /// constructor.
        /// </summary>
        private Infra.GerenciadorDeArquivos _gerenciadorDeArquivos;
        /// <summary>
        /// Supplies the client logo for the company theme of the logged-in user.
        /// </summary>
        private readonly IServicoGerenciadorLogoCliente _servicoGerenciadorLogoCliente;

        /// <summary>
        /// Stores the injected services, reads the language repository to pick a starting language,
        /// and creates the file manager that the newer user paths write into.
        /// </summary>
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
            // The starting language is the first one the repository returns; it matters only until
            // Exportar replaces it.
            _idiomaCorrente = _repositorioIdioma.ObterTodos().First() ?? _repositorioIdioma.ObterIdiomaCorrente();
            _gerenciadorDeArquivos = new Infra.GerenciadorDeArquivos();
            _servicoGerenciadorLogoCliente = servicoGerenciadorLogoCliente;
        }

        public RelatorioCursoOnlineDTO Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma, out string extensao)
        {
            // An unknown idIdioma falls back to the first language in the repository.
            _idiomaCorrente = _repositorioIdioma.ObterPorId(idIdioma) ?? _repositorioIdioma.ObterTodos().First();
            // Writes the resolved language back into the filters, so the repository queries and
            // iterators that take filtros use the same language as the labels.
            filtros.IdIdioma = _idiomaCorrente.Id;
            // The null-conditional steps give a null theme name when the user has no position or
            // the position has no company; the logo service receives that value as is.
            var nomeTemaUsuarioLogado = _repositorioUsuario.ObterPorId(filtros.IdUsuarioLogado).Posicao?.Empresa?.NomeTema;
            var imagemUsuario = _servicoGerenciadorLogoCliente.ObtenhaLogoDoCliente(nomeTemaUsuarioLogado, eTipoProjetoLogoCliente.Brasil);
            // Moves the end date to 23:59:59 of the same day so the whole last day is included; a
            // 10/03 00:00 input becomes 10/03 23:59:59. On the new-field path a non-null DataFim
            // takes its place and gets the same adjustment below.
            if (filtros.DataRealiazacaoAte != null)
                filtros.DataRealiazacaoAte = filtros.DataRealiazacaoAte.Value.AddHours(23).AddMinutes(59).AddSeconds(59);

            // Its value selects, per view in the switch below, the newer builders (TRUE) or the
            // older ones. Valor is read there without a null check, so this configuration entry
            // has to exist.
            var usarFiltroNovoDeData = _repositorioConfiguracao.ObterConfiguracao("UsoFlagRelatorioCursoOnLineUsuarioNovo");
            // Selects which pair of date fields is authoritative; a missing entry is treated as
            // FALSE by the expression below.
            var usoNovosCamposDataRelatorioCursoOnline = _repositorioConfiguracao.ObterConfiguracao("UsoNovosCamposDataRelatorioCursoOnline");
            // When TRUE, the newer user builders add the StudentId, QuantidadeDeAcessos and
            // NotaScorm columns and keep the template's SCORM section instead of deleting it.
            var adicionarColunasInformacoesScorm = _repositorioConfiguracao.ObterConfiguracao("RelatorioCursoOnlineAdicionarColunasInformacoesScorm").Valor.ToUpper() == "TRUE";
            var usoFlagRelatorioCursoOnlineNovo = usoNovosCamposDataRelatorioCursoOnline != null
                ? usoNovosCamposDataRelatorioCursoOnline.Valor.ToUpper()
                : "FALSE";

            var retorno = new RelatorioCursoOnlineDTO();
            if (usoFlagRelatorioCursoOnlineNovo == "TRUE")
            {
                // The flag travels with filtros to the repository queries and iterators that
                // receive them.
                filtros.UsarFiltroNovoDeData = true;
                if (filtros.DataInicio != null)
                {
                    // The new start field is copied into the legacy one, so the in-memory filters
                    // and query helpers that read DataRealiazacaoDe see the same bound.
                    filtros.DataRealiazacaoDe = filtros.DataInicio;
                }

                if (filtros.DataFim != null)
                {
                    filtros.DataFim = filtros.DataFim.Value.AddHours(23).AddMinutes(59).AddSeconds(59);
                    filtros.DataRealiazacaoAte = filtros.DataFim;
                }
            }
            else
            {
                // The legacy path mirrors the legacy pair into the new fields. DataRealiazacaoAte
                // was already moved to the end of its day above, so DataFim inherits that adjusted
                // value.
                filtros.UsarFiltroNovoDeData = false;
                filtros.DataFim = filtros.DataRealiazacaoAte;
                filtros.DataInicio = filtros.DataRealiazacaoDe;
            }

            // Must be assigned before the switch, because the builders reached from it read
            // _filtros.
            _filtros = filtros;
            // Default for the out parameter; only the newer user path can change it, to .zip.
            extensao = ".xlsx";

            // View names are matched exactly, case included; any other text throws
            // ArgumentOutOfRangeException before a workbook is produced.
            switch (visao)
            {
                case "Treinamentos":
                    if (usarFiltroNovoDeData.Valor.ToUpper() == "TRUE")
                    {
                        retorno.Dados = RetornarRelatorioCursoOnLineTreinamentoNovo(filtros, imagemUsuario);
                        retorno.Extensao = extensao;
                        return retorno;
                    }

                    // Older trainings path. The template path is resolved against the process's
                    // current directory, and the callback fills the workbook's sheet at index 1
                    // with the header and one row per course.
                    string pathTreinamento = Path.GetFullPath(Configuracoes.TemplateCursoOnlineTreinamentos);
                    retorno.Dados = ExcelReport.GenerateReport(pathTreinamento, workbook =>
                    {
                        var worksheetData = workbook.Worksheets[1];

                        PreencherCabecalho(worksheetData, imagemUsuario);

                        // ObterAbaTreinamentos runs the course and user-record queries and
                        // aggregates them in memory.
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

                    // Older classes path, built the same way as the trainings one but from class
                    // rows and class-level counts.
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
                    // The template path is computed here but used only by the older builder below.
                    string pathUsuario = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuarios);

                    if (usarFiltroNovoDeData.Valor.ToUpper() == "TRUE")
                    {
                        // The newer user builder returns its own DTO and sets extensao itself, so
                        // a multi-file export reaches the caller as .zip.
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
        /// Older user sheet. Row 5 receives the column titles, and then PreencherAbaUsuarios writes
        /// one data row per user enrolment from row 6. There are 45 fixed titles plus one per
        /// department level, plus 14 attribute titles when any attribute row exists. With two
        /// levels and attributes, that is 47 + 14 = 61 columns.
        /// </summary>
        private byte[] GerarRelatorioCursoOnlineUsuario(Image logoCliente, string template)
        {
            return ExcelReport.GenerateReport(template, workbook =>
            {
                var worksheetData = workbook.Worksheets[1];

                PreencherCabecalho(worksheetData, logoCliente);

                // Either empty or the ids 1 to 14; ObterListaAtributosAdicionais queries the whole
                // attribute repository to decide which.
                var colunasDinamicas = ObterColunasCamposDinamicosUsuario().ToList();

                var dicRelatorioUsuario = ObterDicionarioCursoOnlineUsuario();
                var dicRelatorioUsuariosColunasCamposDinamicos = ObterDicionarioColunasDinamicasCursoOnlineUsuario();

                var contadorColunasFixas = dicRelatorioUsuario.Count;
                var contadorColunasDinamicas = colunasDinamicas.Count;
                var totalColunas = contadorColunasFixas + contadorColunasDinamicas;

                // Columns up to the fixed count take their title by column number. Later columns
                // take the id at the matching position of colunasDinamicas, and then that id's
                // title. With 47 fixed titles, column 48 gives indice 1, id colunasDinamicas[0] =
                // 1 and the title "Clio".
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

                        worksheetData.Cells[5, indexColuna].Value = dicRelatorioUsuariosColunasCamposDinamicos[idUsuarioAtributoAdicional];
                    }
                }

                // Sets the title font for exactly the columns written above.
                worksheetData.Cells[5, 1, 5, totalColunas].Style.Font.Size = 12;

                // ObterAbaUsuarios and ObterListaAtributosAdicionais run again here. The level and
                // attribute columns written by PreencherAbaUsuarios line up with the titles only
                // while both runs return the same data.
                PreencherAbaUsuarios(worksheetData, ObterAbaUsuarios(), ObterListaAtributosAdicionais());
            });
        }

        /// <summary>
        /// The additional attributes PreencherAbaUsuarios writes, in its column order.
        /// </summary>
        private static readonly string[] NomesDosAtributosAdicionais = { "Clio", "CodigoCliente", "Estabelecimento", "NomeAgente", "Filial", "NomeFilial", "Regiao", "DataInicioRelacionamento", "Nucleo", "CentroLucro", "NomeCentroLucro", "CanalLogin", "LoginMaster", "Marca" };

        /// <summary>
        /// The ids of the additional user attributes shown as extra columns, in column order.
        /// </summary>
        private IEnumerable<int> ObterColunasCamposDinamicosUsuario()
        {
            // Ids are 1-based positions in NomesDosAtributosAdicionais, so id 1 is "Clio" and id
            // 14 is "Marca". A single attribute row for any user switches on all 14 columns for
            // every user.
            return ObterListaAtributosAdicionais().Any()
                ? Enumerable.Range(1, NomesDosAtributosAdicionais.Length)
                : Enumerable.Empty<int>();
        }

        /// <summary>
        /// The titles of the fixed columns of the users sheet, keyed by column number from 1.
        /// </summary>
        private IDictionary<int, string> ObterDicionarioCursoOnlineUsuario()
        {
            // These 15 titles, the level titles and the 30 that follow must stay in the order in
            // which PreencherAbaUsuarios adds values, because both are positional.
            var titulos = new List<string> { "Id do curso", "Curso", "Origem", "Categoria", "Competência", "Tipo", "Carga horária", "Carga horária (decimal)", "Turma", "Instituição", "Documento", "Matrícula", "Nome", "E-mail", "Situação" };
            // As many level columns as PreencherAbaUsuarios writes: those of the first row that has levels.
            var niveis = ObterAbaUsuarios().Select(x => x.DepartamentoNiveis.Count).FirstOrDefault(quantidade => quantidade > 0);
            // Level titles come from the resources dep_nivel_0, dep_nivel_1 and so on. With three
            // levels they are dep_nivel_0 to dep_nivel_2; when no row has levels, none are added.
            titulos.AddRange(Enumerable.Range(0, niveis).Select(indice => ObterResource("dep_nivel_" + indice)));
            titulos.AddRange(new[] { "Empresa", "Unidade", "Cargo", "Nível do cargo", "Sexo", "Data de admissão", "Público-alvo", "Fator de exposição", "Documento do líder", "Matrícula do líder", "Nome do líder", "E-mail do líder", "% de conclusão", "Nota", "Data de início", "Data de término", "Hora de conclusão", "Rodada", "Nº da rodada", "Validade do certificado", "Liberação da renovação do certificado", "Expiração do certificado", "Status do certificado", "Média da avaliação pré", "Média da avaliação pós", "Pesquisas", "Status do curso", "Avaliações", "Status", "Observação" });
            // Keys start at 1 to match sheet columns, so "Id do curso" is column 1 and, with no
            // levels, "Empresa" is column 16.
            return titulos.Select((titulo, indice) => new { titulo, coluna = indice + 1 }).ToDictionary(x => x.coluna, x => x.titulo);
        }

        /// <summary>
        /// The titles of the additional user attribute columns, keyed by attribute id.
        /// </summary>
        private IDictionary<int, string> ObterDicionarioColunasDinamicasCursoOnlineUsuario()
        {
            // The ids match those produced by ObterColunasCamposDinamicosUsuario, so each dynamic
            // column finds its title here.
            return NomesDosAtributosAdicionais.Select((nome, indice) => new { nome, id = indice + 1 }).ToDictionary(x => x.id, x => x.nome);
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Aggregates the older trainings sheet. Course rows give each course's descriptive fields,
        /// and user records, grouped per course, round and user, give the counts. Counts that test
        /// for any matching record in a group are taken over all groups; status and certificate
        /// counts use only each group's latest record.
        /// </summary>
        ICollection<AbaTreinamentos> ObterAbaTreinamentos()
        {
            // Ordering happens in the course query. ToList then materialises it, so the grouping
            // by IdCurso runs in memory, and each group's first row supplies the course's
            // descriptive fields.
            var listagemDosCursosComStatusParciais =
                ObterDadosDosCursos().OrderBy(x => x.NomeDoCurso).ToList().GroupBy(x => x.IdCurso).ToList();

            // NumeroRodada is part of the key, so a user enrolled in two rounds of one course
            // forms two groups. Counts taken with Count see both groups; those that select
            // distinct IdUsuario see one user.
            var registrosDosUsuarios = ObterRegistrosDosUsuarios().GroupBy(x => new {x.IdCurso, x.NumeroRodada, x.IdUsuario}).ToList();

            var usuariosComPublicoObrigatorio = registrosDosUsuarios.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio)).ToList();
            var usuariosInscritos = registrosDosUsuarios.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.Inscrito)).ToList();
            var usuariosComStatusConcluido = registrosDosUsuarios.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.Concluido || y.Status == CursoUsuarioStatus.Agendado)).ToList();

            var usuariosComPublicoObrigatorioComStatusConcluido = registrosDosUsuarios.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio) && x.Any(y => y.Status == CursoUsuarioStatus.Concluido || y.Status == CursoUsuarioStatus.Agendado)).ToList();
            // A mandatory group is pending when every record in it is either neither concluded nor
            // scheduled, or concluded with an expired certificate. Records EmAndamento plus
            // Concluido-with-Expirado make the group pending; a Concluido record with an Emitido
            // certificate keeps it out.
            var usuariosComPublicoObrigatorioSemStatusConcluido = registrosDosUsuarios.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio) && x.All(y => (y.Status != CursoUsuarioStatus.Concluido && y.Status != CursoUsuarioStatus.Agendado) || (y.Status == CursoUsuarioStatus.Concluido && y.StatusDoCertificado == CertificadoUsuarioStatus.Expirado))).ToList();

            // Voluntary requires every record in the group to be Voluntario, so a group with one
            // mandatory record falls out of this list.
            var usuariosSemPublicoObrigatorioComStatusConcluido = registrosDosUsuarios.Where(x => x.All(y => y.PublicoAlvo == CursoUsuarioPublico.Voluntario) && x.Any(y => y.Status == CursoUsuarioStatus.Concluido || y.Status == CursoUsuarioStatus.Agendado)).ToList();

            // A group counts as soon as one of its records has an issued certificate.
            var certificadosEmitidos = registrosDosUsuarios.Where(x => x.Any(y => y.StatusDoCertificado == CertificadoUsuarioStatus.Emitido)).ToList();

            // The latest record is the one with the newest date; among records of that date, the
            // one with the highest Id.
            var ultimoRegistroDosUsuariosNosCursos = registrosDosUsuarios.Select(x => x.OrderByDescending(y => y.DataDoRegistro).ThenByDescending(y => y.Id).FirstOrDefault()).ToList();
            ultimoRegistroDosUsuariosNosCursos = ultimoRegistroDosUsuariosNosCursos.Where(x => x != null).ToList();

            // Averages run over the latest records of each course. Average over nullable decimals
            // skips nulls, so 9, none and 5 give "7.00", and only nulls give "0.00". NA is used
            // only when every latest record has NaoRespondida. F2 follows the current culture's
            // decimal separator, while the survey sum uses the invariant culture.
            var cursosAvaliacoesPesquisas = ultimoRegistroDosUsuariosNosCursos
                .GroupBy(x => x.IdCurso)
                .Select(x => new
                {
                    IdCurso = x.Key,
                    MediaPre = x.All(y => y.StatusDasAvaliacoesPre == PesquisasUsuarioStatus.NaoRespondida) ? ObterResource("NA") : (x.Average(y => y.MediaPre) ?? 0).ToString("F2"),
                    MediaPos = x.All(y => y.StatusDasAvaliacoesPos == PesquisasUsuarioStatus.NaoRespondida) ? ObterResource("NA") : (x.Average(y => y.MediaPos) ?? 0).ToString("F2"),
                    PesquisasRespondidas = x.All(y => y.StatusDasPesquisas == PesquisasUsuarioStatus.NaoRespondida) ? ObterResource("NA") : x.Sum(y => y.QtdDePesquisasRespondidas).ToString(CultureInfo.InvariantCulture)
                })
                .ToList();

            // Each Select wraps the previous anonymous object as c, so a value added at one step
            // is reached through one more .c per later step; inserting or removing a step changes
            // every access after it. For example, a mandatory user who is Inscrito in rounds 1 and
            // 2 adds 2 to InscricoesTotal but 1 to PublicoObrigatorioTotal, because only the
            // latter counts distinct users. CertificacoesTotal likewise counts round groups, while
            // CertificacoesUsuariosUnicos counts users. A course with no user records gets zero
            // counts and NA averages.
            return listagemDosCursosComStatusParciais
                .Select(cursoGrupo => new { cursoGrupo, ultimoRegistroDosUsuariosNoCurso = ultimoRegistroDosUsuariosNosCursos.Where(x => x.IdCurso == cursoGrupo.Key).ToList() })
                .Select(c => new { c, publicoObrigatorioTotal = usuariosComPublicoObrigatorio.Where(x => x.Key.IdCurso == c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, publicoObrigatorioPendente = usuariosComPublicoObrigatorioSemStatusConcluido.Where(x => x.Key.IdCurso == c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, inscricoesTotal = usuariosInscritos.Count(x => x.Key.IdCurso == c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, inscricoesConcluido = usuariosComStatusConcluido.Count(x => x.Key.IdCurso == c.c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, inscricoesReprovado = c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.Status == CursoUsuarioStatus.Reprovado) })
                .Select(c => new { c, inscricoesEmAndamento = c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.Status == CursoUsuarioStatus.EmAndamento || x.Status == CursoUsuarioStatus.CancelamentoSolicitado) })
                .Select(c => new { c, inscricoesAIniciar = c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.Status == CursoUsuarioStatus.Inscrito) })
                .Select(c => new { c, treinadosObrigatorio = usuariosComPublicoObrigatorioComStatusConcluido.Where(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, treinadosVoluntario = usuariosSemPublicoObrigatorioComStatusConcluido.Where(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, avaliacoesPesquisas = cursosAvaliacoesPesquisas.FirstOrDefault(x => x.IdCurso == c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, mediaAvaliacoesPre = c.avaliacoesPesquisas != null ? c.avaliacoesPesquisas.MediaPre : ObterResource("NA") })
                .Select(c => new { c, mediaAvaliacoesPos = c.c.avaliacoesPesquisas != null ? c.c.avaliacoesPesquisas.MediaPos : ObterResource("NA") })
                .Select(c => new { c, pesquisasRespondidas = c.c.c.avaliacoesPesquisas != null ? c.c.c.avaliacoesPesquisas.PesquisasRespondidas : ObterResource("NA") })
                .Select(c => new { c, certificacoesTotal = certificadosEmitidos.Count(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key) })
                .Select(c => new { c, certificacoesUsuariosUnicos = certificadosEmitidos.Where(x => x.Key.IdCurso == c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key).Select(x => x.Key.IdUsuario).Distinct().Count() })
                .Select(c => new { c, certificadosAtivos = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.StatusDoCertificado == CertificadoUsuarioStatus.Emitido) })
                .Select(c => new { c, certificadosEmRenovacao = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.StatusDoCertificado == CertificadoUsuarioStatus.Renovacao) })
                .Select(c => new { c, certificadosExpirados = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.ultimoRegistroDosUsuariosNoCurso.Count(x => x.StatusDoCertificado == CertificadoUsuarioStatus.Expirado) })
                .Select(c => new AbaTreinamentos
                {
                    IdCurso = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.Key,
                    NomeDoCurso = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().NomeDoCurso,
                    Instituicao = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().Instituicao,
                    OrigensConcatenadas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().OrigensConcatenadas,
                    CategoriasConcatenadas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().CategoriasConcatenadas,
                    CompetenciasConcatenadas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().CompetenciasConcatenadas,
                    CargaHoraria = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().CargaHoraria.ObterCargaHorariaNoFormatoHHmm(),
                    TipoDeCursoOnline = ObterTipoDoCursoOnline(c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().TipoDeCursoOnline),
                    QuantidadeDeTurmas = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.cursoGrupo.First().QuantidadeDeTurmas,
                    PublicoObrigatorioTotal = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.publicoObrigatorioTotal,
                    PublicoObrigatorioPendente = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.publicoObrigatorioPendente,
                    InscricoesTotal = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesTotal,
                    InscricoesConcluido = c.c.c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesConcluido,
                    InscricoesReprovado = c.c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesReprovado,
                    InscricoesEmAndamento = c.c.c.c.c.c.c.c.c.c.c.c.c.inscricoesEmAndamento,
                    InscricoesAIniciar = c.c.c.c.c.c.c.c.c.c.c.c.inscricoesAIniciar,
                    TreinadosObrigatorio = c.c.c.c.c.c.c.c.c.c.c.treinadosObrigatorio,
                    TreinadosVoluntario = c.c.c.c.c.c.c.c.c.c.treinadosVoluntario,
                    MediaAvaliacoesPre = c.c.c.c.c.c.c.c.mediaAvaliacoesPre,
                    MediaAvaliacoesPos = c.c.c.c.c.c.c.mediaAvaliacoesPos,
                    PesquisasRespondidas = c.c.c.c.c.c.pesquisasRespondidas,
                    CertificacoesTotal = c.c.c.c.c.certificacoesTotal,
                    CertificacoesUsuariosUnicos = c.c.c.c.certificacoesUsuariosUnicos,
                    CertificadosAtivos = c.c.c.certificadosAtivos,
                    CertificadosEmRenovacao = c.c.certificadosEmRenovacao,
                    CertificadosExpirados = c.certificadosExpirados
                })
                .OrderBy(x => x.NomeDoCurso)
                .ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Writes the aggregated courses into the sheet from A5 through a DataTable whose column
        /// order matches the template. Rows.Add is positional, so the argument list below must
        /// follow the column list, which puts InscricoesAIniciar before EmAndamento and Concluido,
        /// unlike the property order.
        /// </summary>
        private static void PreencherAbaTreinamentos(ExcelWorksheet worksheet, ICollection<AbaTreinamentos> relatorio)
        {
            // Typed columns make the DataTable convert each value on insert, for example the
            // double hour total into a decimal.
            var dataTable = new DataTable();
            dataTable.Columns.Add("IdCurso", typeof(int));
            dataTable.Columns.Add("NomeDoCurso", typeof(string));
            dataTable.Columns.Add("Instituicao", typeof(string));
            dataTable.Columns.Add("OrigensConcatenadas", typeof(string));
            dataTable.Columns.Add("CategoriasConcatenadas", typeof(string));
            dataTable.Columns.Add("CompetenciasConcatenadas", typeof(string));
            dataTable.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dataTable.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dataTable.Columns.Add("TipoDeCursoOnline", typeof(string));
            dataTable.Columns.Add("QuantidadeDeTurmas", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioTotal", typeof(int));
            dataTable.Columns.Add("PublicoObrigatorioPendente", typeof(int));
            dataTable.Columns.Add("InscricoesTotal", typeof(int));
            dataTable.Columns.Add("InscricoesAIniciar", typeof(int));
            dataTable.Columns.Add("InscricoesEmAndamento", typeof(int));
            dataTable.Columns.Add("InscricoesConcluido", typeof(int));
            dataTable.Columns.Add("InscricoesReprovado", typeof(int));
            dataTable.Columns.Add("TreinadosObrigatorio", typeof(int));
            dataTable.Columns.Add("TreinadosVoluntario", typeof(int));
            dataTable.Columns.Add("MediaAvaliacoesPre", typeof(string));
            dataTable.Columns.Add("MediaAvaliacoesPos", typeof(string));
            dataTable.Columns.Add("PesquisasRespondidas", typeof(string));
            dataTable.Columns.Add("CertificacoesTotal", typeof(int));
            dataTable.Columns.Add("CertificacoesUsuariosUnicos", typeof(int));
            dataTable.Columns.Add("CertificadosAtivos", typeof(string));
            dataTable.Columns.Add("CertificadosEmRenovacao", typeof(string));
            dataTable.Columns.Add("CertificadosExpirados", typeof(string));

            foreach (var item in relatorio)
            {
                // CargaHoraria is text with ':' between hours and minutes. "02:30" gives 2 + 30 /
                // 60 = 2.5 hours for the decimal column, and a value without ':' throws on the
                // index.
                var horas = Convert.ToDouble(item.CargaHoraria.Split(':')[0]);
                var minutos = Convert.ToDouble(item.CargaHoraria.Split(':')[1]) / 60;
                var cargaHoraria = horas + minutos;

                dataTable.Rows.Add(item.IdCurso, item.NomeDoCurso, item.Instituicao, item.OrigensConcatenadas,
                                   item.CategoriasConcatenadas, item.CompetenciasConcatenadas, item.CargaHoraria,
                                   cargaHoraria, item.TipoDeCursoOnline, item.QuantidadeDeTurmas,
                                   item.PublicoObrigatorioTotal, item.PublicoObrigatorioPendente, item.InscricoesTotal,
                                   item.InscricoesAIniciar, item.InscricoesEmAndamento, item.InscricoesConcluido,
                                   item.InscricoesReprovado, item.TreinadosObrigatorio, item.TreinadosVoluntario,
                                   item.MediaAvaliacoesPre, item.MediaAvaliacoesPos, item.PesquisasRespondidas,
                                   item.CertificacoesTotal, item.CertificacoesUsuariosUnicos, item.CertificadosAtivos,
                                   item.CertificadosEmRenovacao, item.CertificadosExpirados);
            }

            if (!relatorio.Any())
            {
                // An empty report still gets one blank row, so the load at A5 has a row to write.
                dataTable.Rows.Add();
            }

            // Data rows start at A5, directly under the template's headings.
            worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Aggregates the older classes sheet. Class rows grouped per course and class supply the
        /// descriptive fields. User records, reduced to each user's latest round in a course,
        /// supply the counts.
        /// </summary>
        private ICollection<AbaTurmas> ObterDadosAbaTurmas()
        {
            var cursos = ObterDadosDasTurmas().GroupBy(x => new { x.IdCurso, x.IdTurma }).ToList();

            var dadosDosUsuarios = ObterRegistrosDosUsuarios();
            // Keeps a record only when its round is the highest round of that user in that course,
            // so rounds 1, 2 and 3 leave only the round-3 records. When none of a user's records
            // in a course has a round, Max gives null, and null == null keeps them all.
            dadosDosUsuarios = dadosDosUsuarios.Where(d => d.NumeroRodada == dadosDosUsuarios.Where(d2 => d.IdUsuario == d2.IdUsuario && d.IdCurso == d2.IdCurso).Max(d2 => d2.NumeroRodada)).ToList();
            // Unlike on the trainings sheet, the key includes the class, so each of a user's
            // records is counted in the class it belongs to.
            var usuariosTurma = dadosDosUsuarios.GroupBy(x => new { x.IdCurso, x.IdTurma, x.IdUsuario, x.NumeroRodada }).ToList();

            // This sheet counts AIniciar as enrolled and Aprovado or Finalizado as completed;
            // these are different statuses from those the trainings sheet uses.
            var usuariosInscritos = usuariosTurma.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.AIniciar)).ToList();
            var usuariosComStatusConcluido = usuariosTurma.Where(x => x.Any(y => y.Status == CursoUsuarioStatus.Aprovado || y.Status == CursoUsuarioStatus.Finalizado)).ToList();
            var usuariosComPublicoObrigatorioComStatusConcluido = usuariosTurma.Where(x => x.Any(y => y.PublicoAlvo == CursoUsuarioPublico.Obrigatorio) && x.Any(y => y.Status == CursoUsuarioStatus.Aprovado || y.Status == CursoUsuarioStatus.Finalizado)).ToList();
            var usuariosSemPublicoObrigatorioComStatusConcluido = usuariosTurma.Where(x => x.All(y => y.PublicoAlvo == CursoUsuarioPublico.Voluntario) && x.Any(y => y.Status == CursoUsuarioStatus.Aprovado || y.Status == CursoUsuarioStatus.Finalizado)).ToList();

            // The chosen record is the one with the latest date; among records of that date, the
            // one with the highest id.
            var ultimoRegistroDosUsuariosNosCursos = usuariosTurma
                .Select(x => x.OrderByDescending(y => y.DataDoRegistro).ThenByDescending(y => y.Id).FirstOrDefault())
                .Where(x => x != null).ToList();

            // Only learners with a score count toward the average. For example, scores 8, none and
            // 6 give (8 + 6) / 2 = 7.00, and no score at all gives 0.00. The "NA" resource is used
            // only when every learner in the class has no evaluation or survey.
            var cursosAvaliacoesPesquisas = ultimoRegistroDosUsuariosNosCursos.GroupBy(x => new { x.IdCurso, x.IdTurma })
                .Select(x => new
                {
                    x.Key.IdCurso,
                    x.Key.IdTurma,
                    MediaPre = x.All(y => y.StatusDasAvaliacoesPre == PesquisasUsuarioStatus.NaoExiste)
                        ? ObterResource("NA")
                        : (x.Average(y => y.MediaPre) ?? decimal.Zero)
                            .ToString("F2"),
                    MediaPos = x.All(y => y.StatusDasAvaliacoesPos == PesquisasUsuarioStatus.NaoExiste)
                        ? ObterResource("NA")
                        : (x.Average(y => y.MediaPos) ?? decimal.Zero)
                            .ToString("F2"),
                    PesquisasRespondidas = x.All(y => y.StatusDasPesquisas == PesquisasUsuarioStatus.NaoExiste)
                        ? ObterResource("NA")
                        : x.Sum(y => y.QtdDePesquisasRespondidas)
                            .ToString(CultureInfo.InvariantCulture)
                }).ToList();

            // For each class, the counts filter the prepared lists by course and class. Available
            // places are places minus enrolled: 30 places with 12 enrolled give 18, and more
            // enrolled than places gives a negative number. EmAndamento also counts PreTeste,
            // status counts use each group's latest record, and a class with no user records gets
            // NA averages.
            return (from turmaGrupo in cursos
                    let inscritos = usuariosInscritos.Count(x => x.Key.IdCurso == turmaGrupo.Key.IdCurso && x.Key.IdTurma == turmaGrupo.Key.IdTurma)
                    let qtdVagasDisponiveis = turmaGrupo.First().QuantidadeDeVagas - inscritos
                    let concluido = usuariosComStatusConcluido.Count(x => x.Key.IdCurso == turmaGrupo.Key.IdCurso &&
                                                                          x.Key.IdTurma == turmaGrupo.Key.IdTurma)
                    let ultimoRegistroDosUsuariosNaTurma = ultimoRegistroDosUsuariosNosCursos
                        .Where(
                            x =>
                                x.IdCurso == turmaGrupo.Key.IdCurso && x.IdTurma == turmaGrupo.Key.IdTurma)
                        .ToList()
                    let reprovado = ultimoRegistroDosUsuariosNaTurma.Count(ultimoRegistro => ultimoRegistro.Status == CursoUsuarioStatus.Reprovado)
                    let emAndamento = ultimoRegistroDosUsuariosNaTurma.Count(ultimoRegistro => ultimoRegistro.Status == CursoUsuarioStatus.EmAndamento || ultimoRegistro.Status == CursoUsuarioStatus.PreTeste)
                    let aIniciar = ultimoRegistroDosUsuariosNaTurma.Count(ultimoRegistro => ultimoRegistro.Status == CursoUsuarioStatus.AIniciar)
                    let treinadosObrigatorio = usuariosComPublicoObrigatorioComStatusConcluido.Where(
                        x => x.Key.IdCurso == turmaGrupo.Key.IdCurso && x.Key.IdTurma == turmaGrupo.Key.IdTurma)
                        .Select(x => x.Key.IdUsuario).Distinct().Count()
                    let treinadosVoluntario = usuariosSemPublicoObrigatorioComStatusConcluido.Where(
                        x => x.Key.IdCurso == turmaGrupo.Key.IdCurso && x.Key.IdTurma == turmaGrupo.Key.IdTurma)
                        .Select(x => x.Key.IdUsuario).Distinct().Count()
                    let avaliacoesPesquisas = cursosAvaliacoesPesquisas.FirstOrDefault(x => x.IdCurso == turmaGrupo.Key.IdCurso && x.IdTurma == turmaGrupo.Key.IdTurma)
                    let mediaAvaliacoesPre = avaliacoesPesquisas != null ? avaliacoesPesquisas.MediaPre : ObterResource("NA")
                    let mediaAvaliacoesPos = avaliacoesPesquisas != null ? avaliacoesPesquisas.MediaPos : ObterResource("NA")
                    let pesquisasRespondidas = avaliacoesPesquisas != null ? avaliacoesPesquisas.PesquisasRespondidas : ObterResource("NA")
                    select new AbaTurmas
                    {
                        // Descriptive fields come from the first row of the class group; the
                        // result is then ordered by course name and class name.
                        IdCurso = turmaGrupo.Key.IdCurso,
                        NomeDoCurso = turmaGrupo.First().NomeDoCurso,
                        OrigensConcatenadas = turmaGrupo.First().OrigensConcatenadas,
                        CategoriasConcatenadas = turmaGrupo.First().CategoriasConcatenadas,
                        CompetenciasConcatenadas = turmaGrupo.First().CompetenciasConcatenadas,
                        CargaHoraria = turmaGrupo.First().CargaHoraria.ObterCargaHorariaNoFormatoHHmm(),
                        NomeDaTurma = turmaGrupo.First().NomeDaTurma,
                        DataInicial = turmaGrupo.First().DataInicial,
                        DataFinal = turmaGrupo.First().DataFinal,
                        QuantidadeDeVagas = turmaGrupo.First().QuantidadeDeVagas,
                        QtdVagasDisponiveis = qtdVagasDisponiveis,
                        Inscritos = inscritos,
                        Concluido = concluido,
                        Reprovado = reprovado,
                        EmAndamento = emAndamento,
                        AIniciar = aIniciar,
                        TreinadosObrigatorio = treinadosObrigatorio,
                        TreinadosVoluntario = treinadosVoluntario,
                        MediaPre = mediaAvaliacoesPre,
                        MediaPos = mediaAvaliacoesPos,
                        PesquisasRespondidas = pesquisasRespondidas
                    }).OrderBy(x => x.NomeDoCurso).ThenBy(x => x.NomeDaTurma).ToList();
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Keeps rows with a class whose start date, or else whose end date, is missing or falls
        /// inside the range. For a range from 01/03 to 31/03, a class from 20/02 to 10/03 stays
        /// because of its end date. A class from 01/02 to 28/02 is dropped, and so is a class from
        /// 01/02 to 30/04, since neither of its dates lies inside the range.
        /// </summary>
        private IEnumerable<IRelatorioCursoOnlineCursos> ObterDadosDasTurmas()
        {
            return ObterDadosDosCursos().Where(dado => dado.IdTurma != null && ((dado.DataInicial == null ||
                    (_filtros.DataRealiazacaoDe == null || dado.DataInicial >= _filtros.DataRealiazacaoDe) &&
                    (_filtros.DataRealiazacaoAte == null || dado.DataInicial <= _filtros.DataRealiazacaoAte))
                    || (dado.DataFinal == null ||
                    (_filtros.DataRealiazacaoDe == null || dado.DataFinal >= _filtros.DataRealiazacaoDe) &&
                    (_filtros.DataRealiazacaoAte == null || dado.DataFinal <= _filtros.DataRealiazacaoAte)))).ToList();
        }

        /// <summary>
        /// Writes the aggregated classes from A5 through a DataTable laid out in the template's
        /// column order; values are added by position.
        /// </summary>
        private static void PreencherAbaTurmas(ExcelWorksheet worksheet, ICollection<AbaTurmas> relatorio)
        {
            var dados = new DataTable();

            dados.Columns.Add("IdCurso", typeof(int));
            dados.Columns.Add("NomeDoCurso", typeof(string));
            dados.Columns.Add("OrigensConcatenadas", typeof(string));
            dados.Columns.Add("CategoriasConcatenadas", typeof(string));
            dados.Columns.Add("CompetenciasConcatenadas", typeof(string));
            dados.Columns.Add("CargaHoraria(HH:MM)", typeof(string));
            dados.Columns.Add("CargaHoraria(decimal)", typeof(decimal));
            dados.Columns.Add("NomeDaTurma", typeof(string));
            dados.Columns.Add("DataInicial", typeof(DateTime));
            dados.Columns.Add("DataFinal", typeof(DateTime));
            // Places are stored as text, and a null count from AbaTurmas becomes an empty cell.
            dados.Columns.Add("QuantidadeDeVagas", typeof(string));
            dados.Columns.Add("QtdVagasDisponiveis", typeof(string));
            dados.Columns.Add("Inscritos", typeof(int));
            dados.Columns.Add("AIniciar", typeof(int));
            dados.Columns.Add("EmAndamento", typeof(int));
            dados.Columns.Add("Concluido", typeof(int));
            dados.Columns.Add("Reprovado", typeof(int));
            dados.Columns.Add("TreinadosObrigatorio", typeof(int));
            dados.Columns.Add("TreinadosVoluntario", typeof(int));
            dados.Columns.Add("MediaPre", typeof(string));
            dados.Columns.Add("MediaPos", typeof(string));
            dados.Columns.Add("PesquisasRespondidas", typeof(string));

            foreach (var item in relatorio)
            {
                // Same hours-and-minutes split as on the trainings sheet: "01:45" becomes 1.75.
                var hora = Convert.ToDouble(item.CargaHoraria.Split(':')[0]);
                var minuto = (Convert.ToDouble(item.CargaHoraria.Split(':')[1]) / 60);
                double CargaHoraria = hora + minuto;
                dados.Rows.Add(
                    item.IdCurso, item.NomeDoCurso, item.OrigensConcatenadas, item.CategoriasConcatenadas, item.CompetenciasConcatenadas, item.CargaHoraria, CargaHoraria,
                    item.NomeDaTurma, item.DataInicial, item.DataFinal, item.QuantidadeDeVagas, item.QtdVagasDisponiveis, item.Inscritos, item.AIniciar, item.EmAndamento,
                    item.Concluido, item.Reprovado, item.TreinadosObrigatorio, item.TreinadosVoluntario, item.MediaPre, item.MediaPos, item.PesquisasRespondidas);
            }

            if (!relatorio.Any())
            {
                // Keeps one blank row when there are no classes, as the trainings sheet does.
                dados.Rows.Add();
            }

            worksheet.Cells["A5"].LoadFromDataTable(dados, false);
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Builds the rows of the older user sheet: one row per user, course, language and round,
        /// taken from that group's top record. Certificate data come from the user's most recent
        /// concluded round when there is one.
        /// </summary>
        private ICollection<AbaUsuarios> ObterAbaUsuarios()
        {
            var registros = ObterRegistrosDosUsuarios();

            // Groups records that carry a round. The names are part of the key, so a change of
            // course or user name within the records splits a group.
            var registrosAgrupadosPorUsuarioComRodada = registros
                .Where(x => x.NumeroRodada.HasValue)
                .GroupBy(x => new { x.IdCurso, x.NomeDoCurso, x.IdUsuario, x.NomeDoUsuario, x.IdIdioma, x.NumeroRodada })
                .ToList();

            // Groups records without a round the same way. A group is dropped when the user
            // already has a round group in the same course and language. The query stays deferred
            // until the AddRange below.
            var registrosAgrupadosPorUsuarioSemRodada = registros
                .Where(x => !x.NumeroRodada.HasValue)
                .GroupBy(x => new { x.IdCurso, x.NomeDoCurso, x.IdUsuario, x.NomeDoUsuario, x.IdIdioma, x.NumeroRodada })
                .Where(usuario => !registrosAgrupadosPorUsuarioComRodada.Where(usuario2 => usuario.Key.IdUsuario == usuario2.Key.IdUsuario
                                         && usuario.Key.IdUsuario == usuario2.Key.IdUsuario
                                         && usuario.Key.IdCurso == usuario2.Key.IdCurso
                                         && usuario.Key.IdIdioma == usuario2.Key.IdIdioma)
                                         .Select(usuario2 => usuario).Any());

            var registrosAgrupados = registrosAgrupadosPorUsuarioComRodada;
            // registrosAgrupados is the same list object as the round groups, so the no-round
            // groups are appended to that list, and the deferred query above runs during this
            // call.
            registrosAgrupados.AddRange(registrosAgrupadosPorUsuarioSemRodada);

            // The top record of a group is the one with the highest Status value, then the newest
            // date, then the highest Id. A record with a higher status therefore wins even over a
            // newer one.
            var ultimosRegistrosDosUsuarios = registrosAgrupados
                .Select(x => x.OrderByDescending(y => y.Status).ThenByDescending(y => y.DataDoRegistro).ThenByDescending(y => y.Id).FirstOrDefault())
                .ToList();

            // Keeps the groups whose round equals the highest round among those of the user's
            // groups, in the same course and language, that contain a Concluido record. Concluded
            // rounds 1 and 3 keep round 3. For a user with no concluded group, Max returns null,
            // and only the groups whose round is null, the no-round ones, are kept.
            var ultimosRegistrosConcluidosDosUsuariosPorCurso = registrosAgrupados
                 .Where((usuario) => registrosAgrupados
                     .Where((usuario2) => usuario.Key.IdUsuario == usuario2.Key.IdUsuario && usuario.Key.IdCurso == usuario2.Key.IdCurso && usuario.Key.IdIdioma == usuario2.Key.IdIdioma && usuario2.Any(x => x.Status == CursoUsuarioStatus.Concluido))
                     .Select(usuario2 => usuario2.Key.NumeroRodada).Max() == usuario.Key.NumeroRodada)
                 .Select(x => x.OrderByDescending(y => y.Status).ThenByDescending(y => y.DataDoRegistro).ThenByDescending(y => y.Id).FirstOrDefault())
                 .ToList();

            // Each top record is paired with the first concluded record of the same user, course
            // and language. Certificate fields come from the concluded record when
            // SomenteUltimaRodada is set, or when the top record's round is higher than the
            // concluded one and both rounds have values; otherwise they come from the top record.
            // Without a concluded record, the status is SemCertificado and the dates are empty.
            // For example, an in-progress round 3 with a concluded round 2 shows round 2's
            // certificate.
            var abaUsuarios = ultimosRegistrosDosUsuarios.Select(registro => new
            {
                registro,
                registroConcluido = ultimosRegistrosConcluidosDosUsuariosPorCurso.FirstOrDefault(x => x.IdUsuario == registro.IdUsuario && x.IdCurso == registro.IdCurso && x.IdIdioma == registro.IdIdioma)
            })
            .Select(x => new AbaUsuarios
            {
                IdIdioma = x.registro.IdIdioma,
                IdCurso = x.registro.IdCurso,
                IdTurma = x.registro.IdTurma,
                IdUsuario = x.registro.IdUsuario,
                NomeDoCurso = x.registro.NomeDoCurso,
                NomeDaTurma = x.registro.NomeDaTurma,
                OrigensConcatenadas = x.registro.OrigensConcatenadas,
                CategoriasConcatenadas = x.registro.CategoriasConcatenadas,
                CompetenciasConcatenadas = x.registro.CompetenciasConcatenadas,
                TipoDeCursoOnline = ObterTipoDoCursoOnline(x.registro.TipoDeCursoOnline),
                CargaHoraria = CargaHorariaExtensions.ObterCargaHorariaNoFormatoHHmm(x.registro.CargaHoraria),
                Documento = x.registro.Documento,
                Email = x.registro.Email,
                Instituicao = x.registro.Instituicao,
                NomeDoUsuario = x.registro.NomeDoUsuario,
                Matricula = x.registro.Matricula,
                Sexo = ObterSexo(x.registro.Sexo),
                DataDeAdmissao = x.registro.DataDeAdmissao.ToShortDateString(),
                Situacao = ObterSituacao(x.registro.Situacao),
                PublicoAlvo = x.registro.PublicoAlvo == CursoUsuarioPublico.Obrigatorio ? ObterResource("obrigatorio") : ObterResource("voluntario"),
                Rodada = x.registro.Rodada,
                NumeroRodada = x.registro.NumeroRodada,
                Andamento = x.registro.Andamento,
                Nota = x.registro.Nota,
                DataDeInscricao = x.registro.DataInscricao.ToShortDateString(),
                DataDeInicio = x.registro.DataDeInicio.ToShortDateString(),
                DataDeConclusao = x.registro.DataDeConclusao.ToShortDateString(),
                HoraDeConclusao = $"{x.registro.DataDeConclusao:HH:mm:ss}",
                NomeDaEmpresa = x.registro.NomeDaEmpresa,
                NomeDaDiretoria = x.registro.NomeDaDiretoria,
                NomeDoDepartamento = x.registro.NomeDoDepartamento,
                NomeDaUnidade = x.registro.NomeDaUnidade,
                NomeDoCargo = x.registro.NomeDoCargo,
                NomeDoNivelDoCargo = x.registro.NomeDoNivelDoCargo,
                MediaPre = $"{(x.registro.MediaPre ?? decimal.Zero):n}",
                MediaPos = $"{(x.registro.MediaPos ?? decimal.Zero):n}",
                StatusDasPesquisas = ObterStatusDasPesquisas(x.registro.StatusDasPesquisas),
                StatusDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registro.NumeroRodada.HasValue && x.registroConcluido.NumeroRodada.HasValue ? x.registroConcluido.StatusDoCertificado : x.registro.StatusDoCertificado) : x.registroConcluido.StatusDoCertificado)
                                                    : CertificadoUsuarioStatus.SemCertificado,
                ValidadeDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registro.NumeroRodada.HasValue && x.registroConcluido.NumeroRodada.HasValue ? x.registroConcluido.ValidadeDoCertificado : x.registro.ValidadeDoCertificado) : x.registroConcluido.ValidadeDoCertificado)
                                                    : default(int?),
                DataDeExpiracaoDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registroConcluido.NumeroRodada.HasValue && x.registro.NumeroRodada.HasValue ? x.registroConcluido.DataDeExpiracaoDoCertificado.ToShortDateString() : x.registro.DataDeExpiracaoDoCertificado.ToShortDateString()) : x.registroConcluido.DataDeExpiracaoDoCertificado.ToShortDateString())
                                                    : string.Empty,
                DataDeLiberacaoDaRenovacaoDoCertificado = x.registroConcluido != null ?
                                                    (_filtros.SomenteUltimaRodada == false ? (x.registro.NumeroRodada > x.registroConcluido.NumeroRodada && x.registroConcluido.NumeroRodada.HasValue && x.registro.NumeroRodada.HasValue ? x.registroConcluido.DataLiberacaoRenovacaoCertificado.ToShortDateString() : x.registro.DataLiberacaoRenovacaoCertificado.ToShortDateString()) : x.registroConcluido.DataLiberacaoRenovacaoCertificado.ToShortDateString())
                                                    : string.Empty,
                DepartamentoNiveis = string.IsNullOrEmpty(x.registro.DepartamentoNiveis) ? new List<string>() : x.registro.DepartamentoNiveis.Split('|').ToList(),
                NomeDoLider = x.registro.NomeDoLider,
                EmailDoLider = x.registro.EmailDoLider,
                DocumentoDoLider = x.registro.DocumentoDoLider,
                MatriculaDoLider = x.registro.MatriculaDoLider,
                StatusCurso = x.registro.StatusCurso.HasValue ? ObterStatus(x.registro.StatusCurso.Value) : string.Empty,
                StatusAvaliacaoPos = ObterStatusDasAvaliacoesGerais(x.registro.Status, x.registro.StatusDasPesquisas, x.registro.StatusDasAvaliacoesPos, x.registro.StatusDoCertificado),
                Status = ObterStatus(x.registro.Status),
                Observacao = x.registro.MotivoReprovacao.HasValue ? ObterMotivoReprovacao(x.registro.MotivoReprovacao.Value) : string.Empty
            })
            .ToList();

            // Rows are ordered by course, class, user name and round; rows with no round sort
            // before numbered ones.
            abaUsuarios = abaUsuarios
                .OrderBy(x => x.NomeDoCurso)
                .ThenBy(x => x.NomeDaTurma)
                .ThenBy(x => x.NomeDoUsuario)
                .ThenBy(x => x.NumeroRodada)
                .ToList();

            return abaUsuarios;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Turns a user's course status and the statuses of the surveys and assessments into the
        /// text of the evaluations column. A concluded course has its own table of combinations,
        /// and every other status is handled after it. Combinations not listed throw
        /// ArgumentOutOfRangeException; ObterAbaUsuarios calls this for each row, so one such
        /// combination ends the whole export.
        /// </summary>
        string ObterStatusDasAvaliacoesGerais(
            CursoUsuarioStatus statusDoUsuario,
            PesquisasUsuarioStatus statusDasPesquisas,
            PesquisasUsuarioStatus statusDasAvaliacoes,
            CertificadoUsuarioStatus StatusDoCertificado)
        {
            if (statusDoUsuario == CursoUsuarioStatus.Concluido)
            {
                // With both survey and assessment still open, a completed course shows NA unless
                // its certificate is valid, when it shows the open state.
                if (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto &&
                    statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto)
                {
                    return ObterResource(StatusDoCertificado != CertificadoUsuarioStatus.Valido ? "NA" : "emAberto");
                }

                // For a concluded course, an open survey with a concluded assessment, or the
                // reverse, already reads as concluded.
                if ((statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto))
                {
                    return ObterResource("Concluido");
                }

                // Dispensado on one side with Dispensado or NaoSeAplica on the other gives the
                // exempt label.
                if ((statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado))
                {
                    return ObterResource("dispensado");
                }

                if ((statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto) ||
                    (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto &&
                     statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica))
                {
                    return ObterResource("NA");
                }

                // A failed assessment is reported only when no earlier combination matched.
                if (statusDasAvaliacoes == PesquisasUsuarioStatus.Reprovado)
                {
                    return ObterResource("reprovado");
                }

                // Reached for concluded courses with combinations such as a Dispensado survey with
                // an EmAberto assessment.
                throw new ArgumentOutOfRangeException("statusDasPesquisas");
            }

            // For courses that are not concluded, any open side wins, so EmAberto with Concluido
            // reads as open here, unlike in the concluded table.
            if (statusDasPesquisas == PesquisasUsuarioStatus.EmAberto ||
                statusDasAvaliacoes == PesquisasUsuarioStatus.EmAberto)
            {
                return ObterResource("emAberto");
            }

            if (statusDasAvaliacoes == PesquisasUsuarioStatus.Reprovado)
            {
                return ObterResource("reprovado");
            }

            // The same concluded combinations as above, minus those involving EmAberto, which
            // cannot reach this point.
            if ((statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Concluido &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Concluido))
            {
                return ObterResource("Concluido");
            }

            if ((statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.Dispensado &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica) ||
                (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                 statusDasAvaliacoes == PesquisasUsuarioStatus.Dispensado))
            {
                return ObterResource("dispensado");
            }

            if (statusDasPesquisas == PesquisasUsuarioStatus.NaoSeAplica &&
                statusDasAvaliacoes == PesquisasUsuarioStatus.NaoSeAplica)
            {
                return ObterResource("NA");
            }

            // Reached, for example, by a Reprovado survey with a Concluido assessment.
            throw new ArgumentOutOfRangeException("statusDasPesquisas");
        }

        /// <summary>
        /// Maps the survey status to its label. Other values, such as NaoExiste or NaoRespondida,
        /// which the aggregate sheets test for, throw.
        /// </summary>
        string ObterStatusDasPesquisas(PesquisasUsuarioStatus statusDasPesquisas)
        {
            switch (statusDasPesquisas)
            {
                case PesquisasUsuarioStatus.NaoSeAplica:
                    return ObterResource("NA");
                case PesquisasUsuarioStatus.EmAberto:
                    return ObterResource("emAberto");
                case PesquisasUsuarioStatus.Concluido:
                    return ObterResource("Concluido");
                case PesquisasUsuarioStatus.Dispensado:
                    return ObterResource("dispensado");
                case PesquisasUsuarioStatus.Reprovado:
                    return ObterResource("reprovado");
                default:
                    throw new ArgumentOutOfRangeException("statusDasPesquisas");
            }
        }

        /// <summary>
        /// Only PorPrazoEmAtrasoNaTurma has a text; every other reason gives an empty string.
        /// </summary>
        string ObterMotivoReprovacao(MotivoReprovacao motivo)
        {
            if (motivo.Equals(MotivoReprovacao.PorPrazoEmAtrasoNaTurma))
            {
                return ObterResource("ReprovadoPorPerderOPrazoDaTurma");
            }

            return string.Empty;
        }

        /// <summary>
        /// Aprovado shows the emAndamento label, and NaoIniciado shows aIniciar. Statuses not
        /// listed, such as the Inscrito or AIniciar that the aggregate sheets count, throw, so a
        /// user row with one of them stops the older user sheet.
        /// </summary>
        string ObterStatus(CursoUsuarioStatus status)
        {
            switch (status)
            {
                case CursoUsuarioStatus.NaoInscrito:
                    return ObterResource("naoInscrito");
                case CursoUsuarioStatus.NaoIniciado:
                    return ObterResource("aIniciar");
                case CursoUsuarioStatus.EmAndamento:
                    return ObterResource("emAndamento");
                case CursoUsuarioStatus.Concluido:
                    return ObterResource("Concluido");
                case CursoUsuarioStatus.Dispensado:
                    return ObterResource("dispensado");
                case CursoUsuarioStatus.Faltou:
                    return ObterResource("faltou");
                case CursoUsuarioStatus.Pendente:
                    return ObterResource("Pendente");
                case CursoUsuarioStatus.Reprovado:
                    return ObterResource("reprovado");
                case CursoUsuarioStatus.Aprovado:
                    return ObterResource("emAndamento");
                case CursoUsuarioStatus.NaoConcluido:
                    return ObterResource("naoPassou");
                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        /// <summary>
        /// Any UsuarioStatus not listed throws and ends the export.
        /// </summary>
        string ObterSituacao(UsuarioStatus situacao)
        {
            switch (situacao)
            {
                case UsuarioStatus.Ativo:
                    return ObterResource("Ativo");
                case UsuarioStatus.Inativo:
                    return ObterResource("Inativo");
                case UsuarioStatus.Bloqueado:
                    return ObterResource("bloqueado");
                case UsuarioStatus.Demitido:
                    return ObterResource("demitido");
                case UsuarioStatus.SemConfirmacao:
                    return ObterResource("SemConfirmacao");
                case UsuarioStatus.TrocaDeSenhaNecessaria:
                    return ObterResource("trocaDeSenha");

                default:
                    throw new ArgumentOutOfRangeException("situacao");
            }
        }

        /// <summary>
        /// A missing value gives an empty cell instead of the NaoInformado label.
        /// </summary>
        string ObterSexo(Sexo? sexo)
        {
            if (!sexo.HasValue)
            {
                return string.Empty;
            }

            switch (sexo.Value)
            {
                case Sexo.Masculino:
                    return ObterResource("masculino");
                case Sexo.Feminino:
                    return ObterResource("feminino");
                case Sexo.NaoInformado:
                    return ObterResource("naoInformado");
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Inserts one column per department level at columnStart, shifting later template columns
        /// right, then styles header rows 2 to 4 and writes the level titles on row 4. With
        /// columnStart 18 and three levels, columns 18 to 20 are inserted, the old column 18 moves
        /// to 21, and the titles are dep_nivel_0 to dep_nivel_2. The DataTable fills these columns
        /// with Diretoria followed by dep_nivel_1 onward.
        /// </summary>
        void AdicionarColunasDepartamentoNivel(ExcelWorksheet worksheet, List<string> departamentoNiveis,
                                               int columnStart)
        {
            int enditems = departamentoNiveis.Count();
            worksheet.InsertColumn(columnStart, enditems);


            Color DarkOrange = ColorTranslator.FromHtml("#E26B0A");
            // Rows 3 and 4 of the inserted columns, ending at columnStart + enditems - 1, get the
            // bold, centred, orange-filled header style with a thin outer border.
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Font.Bold = true;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.HorizontalAlignment =
                ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.HorizontalAlignment =
                ExcelHorizontalAlignment.Center;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Border.BorderAround(
                ExcelBorderStyle.Thin, Color.Black);
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Fill.BackgroundColor.SetColor(
                DarkOrange);
            worksheet.Cells[3, columnStart, 4, columnStart + enditems - 1].Style.Font.Color.SetColor(Color.White);

            // Row 2 gets medium top and bottom borders over the same columns.
            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Top.Style = ExcelBorderStyle.Medium;
            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Top.Color.SetColor(Color.Black);


            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Bottom.Style =
                ExcelBorderStyle.Medium;
            worksheet.Cells[2, columnStart, 2, columnStart + enditems - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            worksheet.Cells[3, columnStart, 3, columnStart + enditems - 1].Style.Border.Bottom.Style =
                ExcelBorderStyle.Medium;
            worksheet.Cells[3, columnStart, 3, columnStart + enditems - 1].Style.Border.Bottom.Color.SetColor(Color.Black);

            // Each inserted column gets thin cell borders and its title from the resource
            // dep_nivel_ plus its 0-based position.
            int col = columnStart;
            int i = 0;
            while (col < columnStart + enditems)
            {
                worksheet.Cells[3, col].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);
                worksheet.Cells[4, col].Style.Border.BorderAround(ExcelBorderStyle.Thin, Color.Black);

                worksheet.SetValue(4, col, ObterResource("dep_nivel_" + i));
                col++;
                i++;
            }
        }

        /// <summary>
        /// Older user sheet fill: sizes a DataTable to the sheet's used width, adds one positional
        /// row per AbaUsuarios entry, and loads the table at A6 under the titles.
        /// </summary>
        void PreencherAbaUsuarios(ExcelWorksheet worksheet, ICollection<AbaUsuarios> relatorio,
                                  List<UsuarioAtributoAdicional> lstUsuarioAtributos)
        {
            var utilizaAtributosAdicionais = lstUsuarioAtributos.Any();
            // Read before any column is deleted and after the titles on row 5 were written, so the
            // table has at least as many columns as there are titles. DataTable fills any columns
            // a row leaves out with their default, but a row with more values than columns throws.
            var quantidadeColunas = worksheet.Dimension.End.Column;

            // Same rule as in the title builder: the first row that has levels sets the number of
            // level columns for all rows.
            var quantidadeDeDepartamentosNiveis = relatorio.Any(x => x.DepartamentoNiveis.Any())
                                       ? relatorio
                                             .First(x => x.DepartamentoNiveis.Any())
                                             .DepartamentoNiveis.Count
                                       : 0;
            if (!utilizaAtributosAdicionais)
            {
                // The fixed positions assume the template layout with the department-level columns
                // already inserted before them, so each index is shifted by
                // quantidadeDeDepartamentosNiveis. With three levels, the range deleted is columns 58
                // through 71 of the sheet.
                worksheet.DeleteColumn(55 + quantidadeDeDepartamentosNiveis, 14);
            }

            var dtUsuarios = new DataTable();

            // Types follow data positions: 0 is IdCurso and 7 the decimal hours. After the levels,
            // positions 27 and 28 hold Andamento and Nota, 33 and 34 hold NumeroRodada and
            // ValidadeDoCertificado, and 38 and 39 hold MediaPre and MediaPos, each shifted by the
            // level count. With two levels, NumeroRodada sits at 35.
            for (var i = 0; i < quantidadeColunas; i++)
            {
                if (i.Equals(0) || i.Equals(33 + quantidadeDeDepartamentosNiveis) || i.Equals(34 + quantidadeDeDepartamentosNiveis))
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (int));
                }
                else if (i.Equals(27 + quantidadeDeDepartamentosNiveis) || i.Equals(28 + quantidadeDeDepartamentosNiveis) || i.Equals(38 + quantidadeDeDepartamentosNiveis) || i.Equals(39 + quantidadeDeDepartamentosNiveis))
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (decimal));
                }
                else if (i.Equals(7))
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (decimal));
                }
                else
                {
                    dtUsuarios.Columns.Add(string.Format("Coluna_{0}", i), typeof (string));
                }
            }

            var listaIdUsuarios = relatorio.Select(item => item.IdUsuario).Distinct().ToList();
            // Built once with every distinct user of the report and the current language, then
            // asked per row for the Fator de exposição value.
            var cache = new CacheOrgaoResponsavel(_idiomaCorrente.Id, listaIdUsuarios);
            foreach (var dados in relatorio)
            {
                var usuarioAtributo = new DadosAtributoAdicionalDTO();
                if (utilizaAtributosAdicionais)
                {
                    // Each row scans the full attribute list for its user; RetornaDadosAdicionais
                    // reduces the matches to the 14 named fields.
                    usuarioAtributo = RetornaDadosAdicionais(
                        lstUsuarioAtributos.Where(x => x.Usuario.Id == dados.IdUsuario).ToList());
                }

                // Same hours-and-minutes split as on the other sheets: "10:15" gives 10.25.
                var h = Convert.ToDouble(dados.CargaHoraria.Split(':')[0]);
                var m = Convert.ToDouble(dados.CargaHoraria.Split(':')[1])/60;
                var horaDoCurso = (h + m);

                var param = new List<object>();
                param.AddRange(new object[]
                    {
                        dados.IdCurso,
                        dados.NomeDoCurso,
                        dados.OrigensConcatenadas,
                        dados.CategoriasConcatenadas,
                        dados.CompetenciasConcatenadas,

                        dados.TipoDeCursoOnline,
                        dados.CargaHoraria,
                        horaDoCurso,
                        dados.NomeDaTurma,
                        dados.Instituicao,
                        dados.Documento,
                        dados.Matricula,
                        dados.NomeDoUsuario,
                        dados.Email,
                        dados.Situacao
                    });

                // Adds one value per level column. A row with fewer levels, or a level stored as
                // the text "null", gets an empty string. With three level columns, "RH|null" gives
                // "RH", "" and "".
                for (int i = 0; i < quantidadeDeDepartamentosNiveis; i++)
                {
                    if (!dados.DepartamentoNiveis.Any() || dados.DepartamentoNiveis.Count() <= i)
                    {
                        param.Add("");
                    }
                    else if (dados.DepartamentoNiveis[i] == "null")
                    {
                        param.Add("");
                    }
                    else
                    {
                        param.Add(dados.DepartamentoNiveis[i]);
                    }
                }

                // The two branches write the same fields; only the second adds the attribute
                // fields at the end.
                if (!utilizaAtributosAdicionais)
                {
                    // Positional: this list must follow the 30 titles after the levels and the
                    // typed positions chosen when the table was built.
                    param.AddRange(new object[]
                        {
                            dados.NomeDaEmpresa,
                            dados.NomeDaUnidade,
                            dados.NomeDoCargo,
                            dados.NomeDoNivelDoCargo,
                            dados.Sexo,
                            dados.DataDeAdmissao,
                            dados.PublicoAlvo,

                            cache.ObtenhaOrgaoResponsavel(dados.IdUsuario),
                            dados.DocumentoDoLider,
                            dados.MatriculaDoLider,
                            dados.NomeDoLider,
                            dados.EmailDoLider,
                            dados.Andamento,
                            dados.Nota,
                            dados.DataDeInicio,
                            dados.DataDeConclusao,
                            dados.HoraDeConclusao,
                            dados.Rodada,
                            dados.NumeroRodada,
                            dados.ValidadeDoCertificado,
                            dados.DataDeLiberacaoDaRenovacaoDoCertificado,
                            dados.DataDeExpiracaoDoCertificado,
                            dados.StatusDoCertificado,
                            dados.MediaPre,
                            dados.MediaPos,
                            dados.StatusDasPesquisas,
                            dados.StatusCurso,
                            dados.StatusAvaliacaoPos,
                            dados.Status,
                            dados.Observacao
                        });
                }
                else
                {
                    param.AddRange(new object[]
                        {
                            dados.NomeDaEmpresa,
                            dados.NomeDaUnidade,
                            dados.NomeDoCargo,
                            dados.NomeDoNivelDoCargo,
                            dados.Sexo,
                            dados.DataDeAdmissao,
                            dados.PublicoAlvo,

                            cache.ObtenhaOrgaoResponsavel(dados.IdUsuario),
                            dados.DocumentoDoLider,
                            dados.MatriculaDoLider,
                            dados.NomeDoLider,
                            dados.EmailDoLider,

                            dados.Andamento,
                            dados.Nota,
                            dados.DataDeInicio,
                            dados.DataDeConclusao,
                            dados.HoraDeConclusao,
                            dados.Rodada,
                            dados.NumeroRodada,
                            dados.ValidadeDoCertificado,
                            dados.DataDeLiberacaoDaRenovacaoDoCertificado,
                            dados.DataDeExpiracaoDoCertificado,
                            dados.StatusDoCertificado,
                            dados.MediaPre,
                            dados.MediaPos,
                            dados.StatusDasPesquisas,
                            dados.StatusCurso,
                            dados.StatusAvaliacaoPos,
                            dados.Status,
                            dados.Observacao,

                            usuarioAtributo.Clio,
                            usuarioAtributo.CodigoCliente,
                            usuarioAtributo.Estabelecimento,
                            usuarioAtributo.NomeAgente,
                            usuarioAtributo.Filial,
                            usuarioAtributo.NomeFilial,
                            usuarioAtributo.Regiao,
                            usuarioAtributo.DataInicioRelacionamento,
                            usuarioAtributo.Nucleo,
                            usuarioAtributo.CentroLucro,
                            usuarioAtributo.NomeCentroLucro,
                            usuarioAtributo.CanalLogin,
                            usuarioAtributo.LoginMaster,
                            usuarioAtributo.Marca
                        });
                }

                // The row holds 45 values plus the level count, plus 14 when attributes are used.
                dtUsuarios.Rows.Add(param.ToArray());
            }

            // Corrige bug da biblioteca quando faz o load from de um data table vazio
            if (!relatorio.Any())
            {
                dtUsuarios.Rows.Add();
            }

            // Data starts at row 6, under the column titles GerarRelatorioCursoOnlineUsuario writes
            // on row 5. The false flag keeps the DataTable column names from being printed as a
            // header.
            worksheet.Cells["A6"].LoadFromDataTable(dtUsuarios, false);
        }

        /// <summary>
        /// Writes the older sheets' title into B1 and the emission date, in the current culture's
        /// short format, into L1. The logo is resized to 255 by 88; the two-argument SetPosition
        /// takes pixel offsets, here 0 from the top and 1 from the left.
        /// </summary>
        void PreencherCabecalho(ExcelWorksheet worksheet, Image logoCliente)
        {
            worksheet.SetValue("B1", ObterResource("relatorioTreinamentosOnlineRealizados"));
            worksheet.SetValue("L1",
                               string.Format("{0} {1}", ObterResource("relatorioEmitidoEm"),
                                             DateTime.Now.ToShortDateString()));

            var logo = logoCliente.Redimensionar(255, 88);
            var picture = worksheet.Drawings.AddPicture("logoCliente", logo);
            picture.SetPosition(0, 1);
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Deferred query over course report rows in the current language. Each filter list
        /// restricts the result only when it has items. Course ids are matched directly. Origins
        /// and target audiences are matched through subqueries over the courses, and a row stays
        /// when its course has at least one selected id. With Origens {3, 7}, a course with origins
        /// 7 and 9 stays.
        /// </summary>
        private IQueryable<IRelatorioCursoOnlineCursos> ObterDadosDosCursos()
        {
            return _repositorioRelatorioCursoOnlineCursos.ObterTodosLazy()
                .Where(relatorioCursoOnlineCursos =>
                    //Idioma
                    (relatorioCursoOnlineCursos.IdIdioma == _idiomaCorrente.Id) &&

                    ((!_filtros.Cursos.Any()) || _filtros.Cursos.Contains(relatorioCursoOnlineCursos.IdCurso)) &&

                    //Filtrando por curso origem
                    (!_filtros.Origens.Any() || _repositorioCursoOnline.ObterTodosLazy()
                                                                       .SelectMany(curso => curso.Origens, (curso, origem) => new {curso, origem})
                                                                       .Where(cursoOrigem => (cursoOrigem.curso.Id == relatorioCursoOnlineCursos.IdCurso) && _filtros.Origens.Contains(cursoOrigem.origem.Id))
                                                                       .Select(cursoOrigem => cursoOrigem.origem)
                                                                       .Any()) &&

                    //Filtrando por indicado para
                    (!_filtros.PublicosAlvo.Any() || _repositorioCursoOnline.ObterTodosLazy()
                                                                            .SelectMany(curso => curso.IndicadoPara, (curso, indicadoPara) => new {curso, indicadoPara})
                                                                            .Where(cursoPublico => (cursoPublico.curso.Id == relatorioCursoOnlineCursos.IdCurso) && _filtros.PublicosAlvo.Contains(cursoPublico.indicadoPara.Id))
                                                                            .Select(cursoPublico => cursoPublico.indicadoPara)
                                                                            .Any()));
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Loads the user records for the older builders. One query joins the users the manager may
        /// see to their records and applies the filters; then the company and completion-date
        /// filters run in memory on the resulting list.
        /// </summary>
        private IEnumerable<IRelatorioCursoOnlineUsuarios> ObterRegistrosDosUsuarios()
        {
            #region Preenche Filtros

            // Cast to int? so that Contains compares with the nullable IdDepartamento and
            // IdUnidade of the records.
            var departamentos = _filtros.Departamentos.Select(x => (int?)x).ToList();
            var unidades = _filtros.Unidades.Select(x => (int?)x).ToList();
            // Stays a query of hierarchies; it is embedded in the audience-history condition below
            // rather than loaded.
            var hierarquiasPublicoAlvoFiltro = _repositorioPublicoAlvo.ObterTodosOndeLazy(x => _filtros.PublicosAlvo.Contains(x.Id)).Select(x => x.Hierarquia);

            #endregion

            // Records of users outside this query are removed by the inner join, whatever the
            // other filters say.
            var usuarios = _servicoUsuariosQueOUsuarioPodeVer.ObterQueryDosUsuariosQueOGestorLogadoPodeVer(_filtros);
            // The same repository is queried again inside the where for the last-round and
            // department conditions, each matching on the record's course, user and language.
            var registrosDosUsuarios = _repositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy();

            // SomenteUltimaRodada keeps a record only if its round is the user's highest in that
            // course and language. The department filter keeps all of a user's records in a course
            // and language when any of them lies in a selected department. Audience ids apply to
            // the course's IndicadoPara when PublicoCurso is set, and to the user's audience
            // history when PublicoUsuario is set. A history entry counts when it started by the
            // end of the range and either ended on or after its start or is still open. Records
            // with TipoDoRegistro 1 need only the upper date bound.
            var registrosDosUsuariosComCurso =
                (from usuario in usuarios
                 join registro in registrosDosUsuarios on usuario.Id equals registro.IdUsuario
                 where registro.IdUsuario == usuario.Id
                       && (!_filtros.SomenteUltimaRodada
                           || _repositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy()
                                  .Where(registro1 => registro1.IdCurso == registro.IdCurso && registro1.IdUsuario == registro.IdUsuario && registro1.IdIdioma == registro.IdIdioma)
                                  .Select(registro1 => registro1.NumeroRodada)
                                  .Max() == registro.NumeroRodada)
                       && (!_filtros.Departamentos.Any()
                           || _repositorioRelatorioCursoOnlineUsuarios.ObterTodosLazy()
                                  .Where(registro1 => registro1.IdCurso == registro.IdCurso && registro1.IdUsuario == registro.IdUsuario && registro1.IdIdioma == registro.IdIdioma && departamentos.Contains(registro1.IdDepartamento))
                                  .Any())
                       && (!_filtros.Unidades.Any() || unidades.Contains(registro.IdUnidade))
                       && (!_filtros.Cursos.Any() || _filtros.Cursos.Contains(registro.IdCurso))
                       && (!_filtros.PublicosAlvo.Any() || !_filtros.PublicoCurso
                           || (from curso in _repositorioCursoOnline.ObterTodosLazy()
                               from indicadoPara in curso.IndicadoPara
                               where curso.Id == registro.IdCurso && _filtros.PublicosAlvo.Contains(indicadoPara.Id)
                               select indicadoPara).Any())
                       && (!_filtros.PublicosAlvo.Any() || !_filtros.PublicoUsuario
                           || usuario.HistoricoPublicosAlvo
                                  .Where(usuarioHierarquia => hierarquiasPublicoAlvoFiltro.Contains(usuarioHierarquia.PublicoAlvo.Hierarquia)
                                                              && !(usuarioHierarquia.DataInicial > _filtros.DataRealiazacaoAte)
                                                              && (!(usuarioHierarquia.DataFinal < _filtros.DataRealiazacaoDe) || usuarioHierarquia.DataFinal == null))
                                  .Any())
                       && ((_filtros.DataRealiazacaoDe == null || registro.DataDoRegistro >= _filtros.DataRealiazacaoDe)
                           && (_filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= _filtros.DataRealiazacaoAte)
                           || registro.TipoDoRegistro == 1 && (_filtros.DataRealiazacaoAte == null || registro.DataDoRegistro <= _filtros.DataRealiazacaoAte))
                       && registro.IdIdioma == _idiomaCorrente.Id
                 select registro).ToList();

            // Applied in memory: with a company filter, records whose IdEmpresa is zero are
            // dropped along with those of other companies.
            if (_filtros.IdEmpresa > 0)
                registrosDosUsuariosComCurso = registrosDosUsuariosComCurso.Where(c => c.IdEmpresa > 0 && c.IdEmpresa == _filtros.IdEmpresa).ToList();

            // Concluded records are checked again against their conclusion date, and the others
            // against their record date. A concluded record registered on 05/03 and concluded on
            // 28/02 passes the query for a range starting 01/03 but is dropped here.
            if (_filtros.DataRealiazacaoDe.HasValue)
                registrosDosUsuariosComCurso = registrosDosUsuariosComCurso.Where(registro => registro.Status != CursoUsuarioStatus.Concluido ? registro.DataDoRegistro >= _filtros.DataRealiazacaoDe : registro.DataDeConclusao >= _filtros.DataRealiazacaoDe).ToList();

            // Same rule against the upper bound, which Exportar already moved to 23:59:59 of the
            // last day.
            if (_filtros.DataRealiazacaoAte.HasValue)
                registrosDosUsuariosComCurso = registrosDosUsuariosComCurso.Where(registro => registro.Status != CursoUsuarioStatus.Concluido ? registro.DataDoRegistro <= _filtros.DataRealiazacaoAte : registro.DataDeConclusao <= _filtros.DataRealiazacaoAte).ToList();

            return registrosDosUsuariosComCurso;
        }
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        /// <summary>
        /// Any type other than Scorm or Video throws and stops the older sheets.
        /// </summary>
        private string ObterTipoDoCursoOnline(CursoOnlineTipo tipoDeCursoOnline)
        {
            switch (tipoDeCursoOnline)
            {
                case CursoOnlineTipo.Scorm:
                    return ObterResource("scorm");

                case CursoOnlineTipo.Video:
                    return ObterResource("video");

                default:
                    throw new ArgumentOutOfRangeException("tipoDeCursoOnline");
            }
        }

        /// <summary>
        /// Looks up the label by name and by the Sigla of _idiomaCorrente, so the language chosen
        /// in Exportar decides every translated text.
        /// </summary>
        private string ObterResource(string resourceName)
        {
            var globalizationResource = _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idiomaCorrente.Sigla);
            return globalizationResource.ResourceValue;
        }

        /// <summary>
        /// Builds the 14 attribute fields from one user's attribute rows. Names are matched after
        /// ToUpper, so "filial" and "FILIAL" both fill Filial. The first match wins, a missing name
        /// gives an empty string, and a match with a null Valor gives null.
        /// </summary>
        private static DadosAtributoAdicionalDTO RetornaDadosAdicionais(List<UsuarioAtributoAdicional> lstUsuarioAD)
        {

            return new DadosAtributoAdicionalDTO
            {
                CanalLogin = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CANALLOGIN").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CANALLOGIN").FirstOrDefault().Valor?.ToString(),
                CentroLucro = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CENTROLUCRO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CENTROLUCRO").FirstOrDefault().Valor?.ToString(),
                Clio = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CLIO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CLIO").FirstOrDefault().Valor?.ToString(),
                CodigoCliente = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CODIGOCLIENTE").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "CODIGOCLIENTE").FirstOrDefault().Valor?.ToString(),
                DataInicioRelacionamento = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "DATAINICIORELACIONAMENTO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "DATAINICIORELACIONAMENTO").FirstOrDefault().Valor?.ToString(),
                Estabelecimento = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "ESTABELECIMENTO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "ESTABELECIMENTO").FirstOrDefault().Valor?.ToString(),
                Filial = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "FILIAL").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "FILIAL").FirstOrDefault().Valor?.ToString(),
                LoginMaster = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "LOGINMASTER").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "LOGINMASTER").FirstOrDefault().Valor?.ToString(),
                Marca = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "MARCA").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "MARCA").FirstOrDefault().Valor?.ToString(),
                NomeAgente = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEAGENTE").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEAGENTE").FirstOrDefault().Valor?.ToString(),
                NomeCentroLucro = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMECENTROLUCRO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMECENTROLUCRO").FirstOrDefault().Valor?.ToString(),
                NomeFilial = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEFILIAL").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NOMEFILIAL").FirstOrDefault().Valor?.ToString(),
                Nucleo = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NUCLEO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "NUCLEO").FirstOrDefault().Valor?.ToString(),
                Regiao = lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "REGIAO").FirstOrDefault() == null ? "" : lstUsuarioAD.Where(c => c.NomeCampo.ToUpper() == "REGIAO").FirstOrDefault().Valor?.ToString(),
            };
        }

        /// <summary>
        /// Turns Periodo into the numeric TipoData the iterators expect; then a configuration flag
        /// picks the batch iterator or the one-row-at-a-time iterator.
        /// </summary>
        private RelatorioCursoOnlineDTO RetornarRelatorioCursoOnLineUsuarioNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente, out string extensao, bool habilitarColunasScorm)
        {
            var utilizarNovoMetodoProcessamentoRelatorioUsuario = _repositorioConfiguracao.ObterConfiguracao("UtilizarNovoProcessamentoRelatorioCursoOnlineUsuarios").Valor.ToUpper() == "TRUE";


            if (filtros.Periodo.IsNullOrEmpty())
            {
                // An empty period behaves like INICIO.
                filtros.TipoData = 2;
            }
            else
            {
                // Case-insensitive through ToUpper: INSCRICAO gives 0, CONCLUSAO 1 and INICIO 2,
                // and any other text throws a plain Exception.
                switch (filtros.Periodo.ToUpper())
                {
                    case "INSCRICAO":
                        filtros.TipoData = 0;
                        break;
                    case "CONCLUSAO":
                        filtros.TipoData = 1;
                        break;
                    case "INICIO":
                        filtros.TipoData = 2;
                        break;
                    default:
                        throw new Exception("O período informado como filtro está inválido");
                }
            }

            if (utilizarNovoMetodoProcessamentoRelatorioUsuario)
            {
                return ObtenhaDadosRelatorioCursoOnlineUsuarioPerformance(filtros, logoCliente, out extensao,
                    habilitarColunasScorm);
            }
            return ObtenhaDadosRelatorioCursoOnlineUsuarioNovo(filtros, logoCliente, out extensao,
                    habilitarColunasScorm);
        }

        private void PreencherCabecalhoUsuarioNovo(ExcelWorksheet worksheet, Image logoCliente)
        {
            // This header writes only the date, in L1. The logo is centred in an 88-pixel band, so
            // a 60-pixel-high image starts 44 - 30 = 14 pixels from the top.
            worksheet.SetValue("L1", $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");

            var logo = logoCliente.Redimensionar(255, 88);
            var picture = worksheet.Drawings.AddPicture("logoCliente", logo);
            picture.SetPosition(44 - logo.Height / 2, 1);
        }

    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : Interfaces.IExportarCursoOnline
    {
        /// <summary>
        /// Reads records one at a time from IteratorRelCursoOnline until it returns null, fills a
        /// row per record, and writes a workbook each time the table reaches NUMEROMAXIMODELINHAS
        /// rows. The remaining rows form the last workbook. A single workbook is returned as xlsx
        /// bytes in Dados, and several as zip bytes. The iterator is finalised in finally,
        /// including when a step throws.
        /// </summary>
        private RelatorioCursoOnlineDTO ObtenhaDadosRelatorioCursoOnlineUsuarioNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente, out string extensao, bool habilitarColunasScorm)
        {
            var iterador = new IteratorRelCursoOnline(filtros, filtros.TipoData, habilitarColunasScorm);

            var retorno = new RelatorioCursoOnlineDTO();

            try
            {
                // The first record is read before the table exists; a null here skips the loop
                // entirely.
                var usuario = iterador.ObtenhaProximo();
                // The number of levels decides both the columns inserted into the template and the
                // dep_nivel columns of the DataTable.
                var departamentosNiveis = _repositorioRelatorioCursoOnlineCursos.RetornaDepartamentoNiveis();
                var quantidadeDeDepartamentosNiveis = departamentosNiveis.Count();
                // Loads every attribute row in the repository once; if there is any at all, the 14
                // attribute columns are kept for all users.
                var atributosAdicionais = ObterListaAtributosAdicionais();
                var existeAtributoAdicional = atributosAdicionais.Any();          
                var tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);
                while (usuario != null)
                {              
                    var linha = tabela.NewRow();

                    linha["IdCursoOnLine"] = usuario.IdCurso;
                    linha["Curso"] = usuario.NomeDoCurso;
                    linha["Origem"] = usuario.OrigensConcatenadas;
                    linha["Categoria"] = usuario.CategoriasConcatenadas;
                    linha["Competencia"] = usuario.CompetenciasConcatenadas;
                    linha["Tipo"] = usuario.TipoDeCursoOnline;
                    // The hours value goes through ToString before the HH:mm formatting extension.
                    linha["CargaHoraria"] = usuario.CargaHoraria.ToString().ObterCargaHorariaNoFormatoHHmm();
                    linha["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(usuario.CargaHorariaDecimalNova);
                    linha["CursoStatus"] = usuario.CursoStatus;
                    linha["Grupo"] = usuario.Grupo;
                    linha["Turma"] = usuario.NomeDaTurma;
                    linha["Instituicao"] = usuario.Instituicao;
                    linha["Documento"] = usuario.Documento;
                    linha["Matricula"] = usuario.Matricula;
                    linha["Nome"] = usuario.NomeDoUsuario;
                    // NomeCivil falls back to the user name when empty.
                    linha["NomeCivil"] = !string.IsNullOrEmpty(usuario.NomeCivilDoUsuario) ? usuario.NomeCivilDoUsuario : usuario.NomeDoUsuario;
                    linha["Email"] = usuario.Email;
                    linha["StatusDoUsuario"] = usuario.Situacao;
                    linha["Empresa"] = usuario.NomeDaEmpresa;
                    linha["Diretoria"] = usuario.NomeDaDiretoria;
                    var dt_niveis = usuario.DepartamentoNiveis.Split('|');
                    var notaScorm = usuario.NotaScorm.HasValue ? $"{usuario.NotaScorm:n}" : string.Empty;

                    // Level 0 of the split is not written here; the Diretoria column sits where it
                    // would go. When a value has fewer parts than there are levels, the index
                    // throws and the catch ends the loop, leaving the remaining level cells empty.
                    // "NULL" in any case becomes empty. With four levels, "A|B" fills dep_nivel_1
                    // with "B" and leaves dep_nivel_2 and dep_nivel_3 empty.
                    for (var k = 1; k < quantidadeDeDepartamentosNiveis; k++)
                    {
                        try
                        {
                            var dt_nivel = dt_niveis[k];
                            if (dt_nivel.ToUpper() == "NULL")
                            {
                                linha["dep_nivel_" + k] = "";
                            }
                            else
                            {
                                linha["dep_nivel_" + k] = dt_nivel;
                            }
                        }
                        catch (Exception)
                        {
                            break;
                        }                                          
                    }

                    linha["CentroCusto"] = usuario.NomeDoCentroCusto;
                    linha["Unidade"] = usuario.NomeDaUnidade;
                    linha["Cargo"] = usuario.NomeDoCargo;
                    linha["NiveDeCargo"] = usuario.NomeDoNivelDoCargo;
                    linha["Sexo"] = usuario.Sexo;
                    // In a custom format, "/" stands for the current culture's date separator;
                    // missing dates become empty strings.
                    linha["DataAdmissao"] = usuario.DataDeAdmissao?.ToString("dd/MM/yyyy") ?? "";
                    linha["PublicoAlvo"] = usuario.PublicoAlvo;
                    linha["FatorExposicao"] = usuario.OrgaoResponsavel;
                    linha["DocumentoLider"] = usuario.DocumentoDoLider;
                    linha["MatriculaLider"] = usuario.MatriculaDoLider;
                    linha["NomeLider"] = usuario.NomeDoLider;
                    linha["EmailLider"] = usuario.EmailDoLider;
                    linha["PorcentagemDeConclusao"] = usuario.Andamento;
                    linha["Nota"] = usuario.Nota;
                    linha["DataInscricao"] = usuario.DataDeInscricao?.ToString("dd/MM/yyyy") ?? "";
                    linha["DataInicio"] = usuario.DataDeInicio?.ToString("dd/MM/yyyy") ?? "";
                    linha["DataTermino"] = usuario.DataDeConclusao?.ToString("dd/MM/yyyy") ?? "";
                    linha["HoraConclusao"] = usuario.HoraDeConclusao;
                    linha["Rodada"] = usuario.Rodada;
                    linha["NRodada"] = usuario.NumeroRodada;
                    linha["ValidadeDoCertificado"] = usuario.ValidadeDoCertificado;
                    linha["DataLiberacaoRenovacaoCertificado"] = usuario.DataDeLiberacaoDaRenovacaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                    linha["DataExpiracaoCertificado"] = usuario.DataDeExpiracaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                    linha["StatusCertificado"] = usuario.StatusDoCertificado;
                    linha["MediaAvaliacaoPre"] = usuario.MediaPre;
                    linha["MediaAvaliacaoPos"] = usuario.MediaPos;
                    linha["Pesquisa"] = usuario.StatusDasPesquisas;
                    linha["CorrecaoPendente"] = usuario.CorrecaoPendentes;
                    linha["StatusCurso"] = usuario.StatusCurso;
                    linha["MediaAvaPos"] = usuario.MediaPos;
                    // Here MediaGeral comes from the iterator's record; the batch path computes it
                    // with ObtenhaMediaGeral.
                    linha["MediaGeral"] = usuario.MediaGeral;
                    linha["Observacao"] = usuario.Observacao;
                    
                    // These three columns exist only when the flag is on, so they can be written
                    // only inside this check.
                    if (habilitarColunasScorm)
                    {
                        linha["StudentId"] = usuario.StudentId ?? string.Empty;
                        linha["QuantidadeDeAcessos"] = usuario.QuantidadeDeAcessos;
                        linha["NotaScorm"] = notaScorm;
                    }

                    var listaAtributoAdicionalDoUsuario = atributosAdicionais.Where(c => c.Usuario.Id == usuario.IdUsuario).ToList();
                    
                    // When the attribute columns exist, users without attribute rows leave those
                    // 14 cells empty.
                    if (listaAtributoAdicionalDoUsuario.Any())
                    {
                        DadosAtributoAdicionalDTO dadosAtributoAdicional = RetornaDadosAdicionais(listaAtributoAdicionalDoUsuario);

                        linha["Clio"] = dadosAtributoAdicional.Clio;
                        linha["CodigoCliente"] = dadosAtributoAdicional.CodigoCliente;
                        linha["Estabelecimento"] = dadosAtributoAdicional.Estabelecimento;
                        linha["NomeAgente"] = dadosAtributoAdicional.NomeAgente;
                        linha["Filial"] = dadosAtributoAdicional.Filial;
                        linha["NomeFilial"] = dadosAtributoAdicional.NomeFilial;
                        linha["Regiao"] = dadosAtributoAdicional.Regiao;
                        linha["DataInicioRelacionamento"] = dadosAtributoAdicional.DataInicioRelacionamento;
                        linha["Nucleo"] = dadosAtributoAdicional.Nucleo;
                        linha["CentroLucro"] = dadosAtributoAdicional.CentroLucro;
                        linha["NomeCentroLucro"] = dadosAtributoAdicional.NomeCentroLucro;
                        linha["CanalLogin"] = dadosAtributoAdicional.CanalLogin;
                        linha["LoginMaster"] = dadosAtributoAdicional.LoginMaster;
                        linha["Marca"] = dadosAtributoAdicional.Marca;
                    }

                    tabela.Rows.Add(linha);

                    // With exactly 500000 records, the table is written here and the next table
                    // stays empty. The end check below then writes no second file, so the result
                    // is a single xlsx.
                    if (tabela.Rows.Count == NUMEROMAXIMODELINHAS)
                    {
                        var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                        GereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);

                        tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);
                    }

                    usuario = iterador.ObtenhaProximo();
                }

                if (tabela != null)
                {
                    // Writes the remainder, or an empty table when no workbook has been written
                    // yet, so the caller receives at least one workbook.
                    if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 0 || tabela.Rows.Count > 0)
                    {
                        var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                        GereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);
                    }
                }

                // With one workbook, its bytes are returned directly and extensao stays .xlsx.
                if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 1)
                {
                    extensao = ".xlsx";

                    retorno.Dados = _gerenciadorDeArquivos.ObtenhaArrayDeBytesDoPrimeiroArquivo();
                    retorno.Extensao = extensao;

                    return retorno;
                }

                // Several workbooks are compressed together into one zip, with the given name
                // prefix passed to the manager.
                extensao = ".zip";

                retorno.Dados = _gerenciadorDeArquivos.ObtenhaBytesDosArquivosCompactados("Relatório CursoOnline-");
                retorno.Extensao = extensao;

                return retorno;
            }
            finally
            {
                // FinalizeIterator runs whether the loop finished or threw.
                iterador?.FinalizeIterator();
            }
        }


        /// <summary>
        /// Produces the same output as the one-row path, but the iterator fills a list per call and
        /// returns whether to continue; rows are written only for lists returned together with
        /// true. MediaGeral is computed with ObtenhaMediaGeral. With several workbooks, the zipped
        /// data go to DadosEmBlocos instead of Dados.
        /// </summary>
        private RelatorioCursoOnlineDTO ObtenhaDadosRelatorioCursoOnlineUsuarioPerformance(FiltrosRelatorioCursosDTO filtros, Image logoCliente, out string extensao, bool habilitarColunasScorm)
        {
            var retorno = new RelatorioCursoOnlineDTO();
            var iterador = new IteratorRelCursoOnlinePerformance(filtros, filtros.TipoData, habilitarColunasScorm);

            try
            {                
                var usuarios = new List<RelatorioCursoOnlineUsuarioDTO>();
                // The list is passed by ref and filled by the iterator; it is cleared before each
                // following call so that no record is written twice.
                var continua = iterador.ObtenhaListaProximo(ref usuarios);
                
                var departamentosNiveis = _repositorioRelatorioCursoOnlineCursos.RetornaDepartamentoNiveis();
                var quantidadeDeDepartamentosNiveis = departamentosNiveis.Count();
                var atributosAdicionais = ObterListaAtributosAdicionais();
                var existeAtributoAdicional = atributosAdicionais.Any();
                var tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);

                while (continua)
                {
                    foreach (var usuario in usuarios)
                    {
                        var linha = tabela.NewRow();

                        linha["IdCursoOnLine"] = usuario.IdCurso;
                        linha["Curso"] = usuario.NomeDoCurso;
                        linha["Origem"] = usuario.OrigensConcatenadas;
                        linha["Categoria"] = usuario.CategoriasConcatenadas;
                        linha["Competencia"] = usuario.CompetenciasConcatenadas;
                        linha["Tipo"] = usuario.TipoDeCursoOnline;
                        linha["CargaHoraria"] = usuario.CargaHoraria.ToString().ObterCargaHorariaNoFormatoHHmm();
                        linha["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(usuario.CargaHorariaDecimalNova);
                        linha["CursoStatus"] = usuario.CursoStatus;
                        linha["Grupo"] = usuario.Grupo;
                        linha["Turma"] = usuario.NomeDaTurma;
                        linha["Instituicao"] = usuario.Instituicao;
                        linha["Documento"] = usuario.Documento;
                        linha["Matricula"] = usuario.Matricula;
                        linha["Nome"] = usuario.NomeDoUsuario;
                        linha["NomeCivil"] = !string.IsNullOrEmpty(usuario.NomeCivilDoUsuario) ? usuario.NomeCivilDoUsuario : usuario.NomeDoUsuario;
                        linha["Email"] = usuario.Email;
                        linha["StatusDoUsuario"] = usuario.Situacao;
                        linha["Empresa"] = usuario.NomeDaEmpresa;
                        linha["Diretoria"] = usuario.NomeDaDiretoria;
                        var dt_niveis = usuario.DepartamentoNiveis.Split('|');
                        var notaScorm = usuario.NotaScorm.HasValue ? $"{usuario.NotaScorm:n}" : string.Empty;

                        for (var k = 1; k < quantidadeDeDepartamentosNiveis; k++)
                        {
                            try
                            {
                                var dt_nivel = dt_niveis[k];
                                if (dt_nivel.ToUpper() == "NULL")
                                {
                                    linha["dep_nivel_" + k] = "";
                                }
                                else
                                {
                                    linha["dep_nivel_" + k] = dt_nivel;
                                }
                            }
                            catch (Exception)
                            {
                                break;
                            }
                        }

                        linha["CentroCusto"] = usuario.NomeDoCentroCusto;
                        linha["Unidade"] = usuario.NomeDaUnidade;
                        linha["Cargo"] = usuario.NomeDoCargo;
                        linha["NiveDeCargo"] = usuario.NomeDoNivelDoCargo;
                        linha["Sexo"] = usuario.Sexo;
                        linha["DataAdmissao"] = usuario.DataDeAdmissao?.ToString("dd/MM/yyyy") ?? "";
                        linha["PublicoAlvo"] = usuario.PublicoAlvo;
                        linha["FatorExposicao"] = usuario.OrgaoResponsavel;
                        linha["DocumentoLider"] = usuario.DocumentoDoLider;
                        linha["MatriculaLider"] = usuario.MatriculaDoLider;
                        linha["NomeLider"] = usuario.NomeDoLider;
                        linha["EmailLider"] = usuario.EmailDoLider;
                        linha["PorcentagemDeConclusao"] = usuario.Andamento;
                        linha["Nota"] = usuario.Nota;
                        linha["DataInscricao"] = usuario.DataDeInscricao?.ToString("dd/MM/yyyy") ?? "";
                        linha["DataInicio"] = usuario.DataDeInicio?.ToString("dd/MM/yyyy") ?? "";
                        linha["DataTermino"] = usuario.DataDeConclusao?.ToString("dd/MM/yyyy") ?? "";
                        linha["HoraConclusao"] = usuario.HoraDeConclusao;
                        linha["Rodada"] = usuario.Rodada;
                        linha["NRodada"] = usuario.NumeroRodada;
                        linha["ValidadeDoCertificado"] = usuario.ValidadeDoCertificado;
                        linha["DataLiberacaoRenovacaoCertificado"] = usuario.DataDeLiberacaoDaRenovacaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                        linha["DataExpiracaoCertificado"] = usuario.DataDeExpiracaoDoCertificado?.ToString("dd/MM/yyyy") ?? "";
                        linha["StatusCertificado"] = usuario.StatusDoCertificado;
                        linha["MediaAvaliacaoPre"] = usuario.MediaPre;
                        linha["MediaAvaliacaoPos"] = usuario.MediaPos;
                        linha["Pesquisa"] = usuario.StatusDasPesquisas;
                        linha["CorrecaoPendente"] = usuario.CorrecaoPendentes;
                        linha["StatusCurso"] = usuario.StatusCurso;
                        linha["MediaAvaPos"] = usuario.MediaPos;
                        // Computed from Nota and MediaPos by ObtenhaMediaGeral rather than read
                        // from the record.
                        linha["MediaGeral"] = ObtenhaMediaGeral(usuario);
                        linha["Observacao"] = usuario.Observacao;
                        
                        if(habilitarColunasScorm)
                        {
                            linha["StudentId"] = usuario.StudentId ?? string.Empty;
                            linha["QuantidadeDeAcessos"] = usuario.QuantidadeDeAcessos;
                            linha["NotaScorm"] = notaScorm;
                        }

                        var listaAtributoAdicionalDoUsuario = atributosAdicionais.Where(c => c.Usuario.Id == usuario.IdUsuario).ToList();

                        if (listaAtributoAdicionalDoUsuario.Any())
                        {
                            DadosAtributoAdicionalDTO dadosAtributoAdicional = RetornaDadosAdicionais(listaAtributoAdicionalDoUsuario);

                            linha["Clio"] = dadosAtributoAdicional.Clio;
                            linha["CodigoCliente"] = dadosAtributoAdicional.CodigoCliente;
                            linha["Estabelecimento"] = dadosAtributoAdicional.Estabelecimento;
                            linha["NomeAgente"] = dadosAtributoAdicional.NomeAgente;
                            linha["Filial"] = dadosAtributoAdicional.Filial;
                            linha["NomeFilial"] = dadosAtributoAdicional.NomeFilial;
                            linha["Regiao"] = dadosAtributoAdicional.Regiao;
                            linha["DataInicioRelacionamento"] = dadosAtributoAdicional.DataInicioRelacionamento;
                            linha["Nucleo"] = dadosAtributoAdicional.Nucleo;
                            linha["CentroLucro"] = dadosAtributoAdicional.CentroLucro;
                            linha["NomeCentroLucro"] = dadosAtributoAdicional.NomeCentroLucro;
                            linha["CanalLogin"] = dadosAtributoAdicional.CanalLogin;
                            linha["LoginMaster"] = dadosAtributoAdicional.LoginMaster;
                            linha["Marca"] = dadosAtributoAdicional.Marca;
                        }

                        tabela.Rows.Add(linha);

                        // The size check runs per row, so a workbook can be written in the middle
                        // of a batch.
                        if (tabela.Rows.Count == NUMEROMAXIMODELINHAS)
                        {
                            var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                            GereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);
                            tabela = ObtenhaDataTable(existeAtributoAdicional, quantidadeDeDepartamentosNiveis, habilitarColunasScorm);
                        }
                    }

                    usuarios.Clear();
                    continua = iterador.ObtenhaListaProximo(ref usuarios);
                }
               
                if (tabela != null)
                {
                    // Same end rule as on the one-row path: write the remainder, or an empty table
                    // when nothing has been written yet.
                    if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 0 || tabela.Rows.Count > 0)
                    {
                        var templateCompleto = Path.GetFullPath(Configuracoes.TemplateCursoOnlineUsuariosNovo);
                        GereArquivo(quantidadeDeDepartamentosNiveis, existeAtributoAdicional, tabela, logoCliente, templateCompleto, departamentosNiveis, habilitarColunasScorm);
                    }
                }

                if (_gerenciadorDeArquivos.TotalDeArquivosGerados == 1)
                {
                    extensao = ".xlsx";

                    retorno.Dados = _gerenciadorDeArquivos.ObtenhaArrayDeBytesDoPrimeiroArquivo();
                    retorno.Extensao = extensao;

                    return retorno;
                }

                extensao = ".zip";

                // Multi-workbook output goes to DadosEmBlocos, built by
                // GerarArquivosCompactadosComControleDeErro, and Dados stays unset.
                retorno.DadosEmBlocos = _gerenciadorDeArquivos.GerarArquivosCompactadosComControleDeErro("Relatório CursoOnline-");
                retorno.Extensao = extensao;

                return retorno;
            }
            finally
            {
                iterador?.FinalizeIterator();
            }
        }

        /// <summary>
        /// When both values are present, their sum is cast to int before halving, so Nota 7 and
        /// MediaPos 8.6 give (int)15.6 = 15 and 15 / 2 = 7 by integer division. With only Nota, it
        /// returns Nota. Otherwise it returns MediaPos truncated toward zero, 8.9 giving 8, or 0
        /// when both are missing.
        /// </summary>
        private static int ObtenhaMediaGeral(RelatorioCursoOnlineUsuarioDTO usuario)
        {
            int mediageral = 0;


            if (usuario.Nota != null && usuario.MediaPos != null)
                mediageral = (int)((usuario.Nota ?? 0) + (usuario.MediaPos ?? 0)) / 2;
            else if (usuario.Nota != null && usuario.Nota != null)
                mediageral = (usuario.Nota ?? 0);
            else
                mediageral = (int)(usuario.MediaPos ?? 0);

            return mediageral;
        }

        /// <summary>
        /// Writes one workbook from a filled DataTable. The template is opened as the base of a new
        /// package and saved under a new path, so the template file is not written. Columns are
        /// changed in this order: the level columns are inserted at 18, the attribute columns are
        /// deleted from 55 plus the level count, and then the SCORM columns are formatted or
        /// deleted from 52 plus the level count. The attribute section lies to the right of the
        /// SCORM one, so deleting SCORM first would move the attributes three columns left.
        /// </summary>
        private void GereArquivo(int qntyDepartamentoNiveis, bool existeAtributoAdicional, DataTable tabela, Image logoCliente, string template, List<string> dtNiveis, bool habilitarColunasScorm)
        {
            using (var arquivo = new ExcelPackage(new FileInfo(template), true))
            {
                var planilha = arquivo.Workbook.Worksheets[1];

                var quantidadeDeLinhas = tabela.Rows.Count;
                if (qntyDepartamentoNiveis > 0)
                {
                    // Runs first so that the later constants, all written for the template before
                    // insertion, can be shifted by the level count.
                    AdicionarColunasDepartamentoNivel(planilha, dtNiveis, ExportarCursoOnlineConstantes.ColunaInicialDepartamentoNivel);              
                }
                if (!existeAtributoAdicional)
                {
                    var quantidadeDeColunasAtributoAdicional = 14;                
                    // With two levels, this deletes columns 57 to 70.
                    planilha.DeleteColumn(ExportarCursoOnlineConstantes.ColunaInicialAtributoAdicional + qntyDepartamentoNiveis, quantidadeDeColunasAtributoAdicional);
                }
    
                if (habilitarColunasScorm)
                {
                    // The SCORM columns stay, and the last of them gets a number format.
                    PersonalizarColunasSecaoScorm(planilha, quantidadeDeLinhas, qntyDepartamentoNiveis);
                }
                else
                {
                    var quantidadeDeColunasScorm = 3;
                    // With two levels, this deletes columns 54 to 56.
                    planilha.DeleteColumn(ExportarCursoOnlineConstantes.ColunaInicialSecaoScorm + qntyDepartamentoNiveis, quantidadeDeColunasScorm);
                }
            

                PreencherCabecalhoUsuarioNovo(planilha, logoCliente);

                planilha.Cells["A5"].LoadFromDataTable(tabela, false);

                // The file is registered with the manager, whose file count the callers use to
                // choose between xlsx and zip.
                var arquivoXlsx = new FileInfo(_gerenciadorDeArquivos.ObtenhaCaminhoCompletoDoArquivo("RelatorioCursoOnline-"));

                arquivo.SaveAs(arquivoXlsx);

                _gerenciadorDeArquivos.AdicioneArquivoGerado(arquivoXlsx);
            }
        }
        
    }
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
	public partial class ServicoExportarCursoOnline : Interfaces.IExportarCursoOnline
	{
		/// <summary>
		/// Column numbers of the newer user template before any level column is inserted; every use
		/// adds the level count. With n levels, n at least 1, the DataTable's fixed columns end at
		/// 51 + n. They are followed by the SCORM columns 52 + n to 54 + n and the attribute
		/// columns 55 + n to 68 + n. With three levels, those are 55 to 57 and 58 to 71.
		/// </summary>
		internal class ExportarCursoOnlineConstantes
		{
			public const string DataRelatorio = "L1";
			public const string Titulo = "B1";
			public const string Listagem = "A5";
			public const int ColunaInicialSecaoScorm = 52;
			public const int ColunaFinalSecaoScorm = 54;
			public const int ColunaInicialAtributoAdicional = 55;
			public const int ColunaFinalAtributoAdicional = 68;
			public const int ColunaInicialDepartamentoNivel = 18;
		}

		/// <summary>
		/// Builds the DataTable for the newer user sheets. The column names are what the row
		/// fillers write to, and the column order is what lands in the template's columns from A5.
		/// Columns added without a type are string columns, so ids, counts and Nota are stored as
		/// text.
		/// </summary>
		private DataTable ObtenhaDataTable(bool existeAtributoAdicional, int qntyDepartamentoNiveis, bool habilitarColunasScorm)
		{

			var resultado = new DataTable("Geral");

			resultado.Columns.Add("IdCursoOnLine");
			resultado.Columns.Add("Curso");
			resultado.Columns.Add("Origem");
			resultado.Columns.Add("Categoria");
			resultado.Columns.Add("Competencia");
			resultado.Columns.Add("Tipo");
			resultado.Columns.Add("CargaHoraria", typeof(string));
			resultado.Columns.Add("CargaHorariaDecimal", typeof(decimal));
			resultado.Columns.Add("CursoStatus");
			resultado.Columns.Add("Grupo");
			resultado.Columns.Add("Turma");
			resultado.Columns.Add("Instituicao");
			resultado.Columns.Add("Documento");
			resultado.Columns.Add("Matricula");
			resultado.Columns.Add("Nome");
			resultado.Columns.Add("NomeCivil");
			resultado.Columns.Add("Email");
			resultado.Columns.Add("Diretoria");

			// Adds dep_nivel_1 to dep_nivel_(n-1); together with Diretoria, they fill the n
			// columns that AdicionarColunasDepartamentoNivel inserts. With four levels the order
			// is Diretoria, dep_nivel_1, dep_nivel_2 and dep_nivel_3.
			for (var departamentoNivel = 1; departamentoNivel < qntyDepartamentoNiveis; departamentoNivel++)
			{
				resultado.Columns.Add($"dep_nivel_{departamentoNivel}");
			}
			resultado.Columns.Add("StatusDoUsuario");
			resultado.Columns.Add("Empresa");
			resultado.Columns.Add("CentroCusto");
			resultado.Columns.Add("Unidade");
			resultado.Columns.Add("Cargo");
			resultado.Columns.Add("NiveDeCargo");
			resultado.Columns.Add("Sexo");
			resultado.Columns.Add("DataAdmissao");
			resultado.Columns.Add("PublicoAlvo");
			resultado.Columns.Add("FatorExposicao");
			resultado.Columns.Add("DocumentoLider");
			resultado.Columns.Add("MatriculaLider");
			resultado.Columns.Add("NomeLider");
			resultado.Columns.Add("EmailLider");
			resultado.Columns.Add("PorcentagemDeConclusao");
			resultado.Columns.Add("Nota");
			resultado.Columns.Add("DataInscricao", typeof(string));
			resultado.Columns.Add("DataInicio", typeof(string));
			resultado.Columns.Add("DataTermino", typeof(string));
			resultado.Columns.Add("HoraConclusao", typeof(string));
			resultado.Columns.Add("Rodada");
			resultado.Columns.Add("NRodada");
			resultado.Columns.Add("ValidadeDoCertificado");
			resultado.Columns.Add("DataLiberacaoRenovacaoCertificado", typeof(string));
			resultado.Columns.Add("DataExpiracaoCertificado", typeof(string));
			resultado.Columns.Add("StatusCertificado");
			resultado.Columns.Add("MediaAvaliacaoPre");
			resultado.Columns.Add("MediaAvaliacaoPos");
			resultado.Columns.Add("Pesquisa");
			resultado.Columns.Add("CorrecaoPendente");
			resultado.Columns.Add("StatusCurso");
			resultado.Columns.Add("MediaAvaPos");
			resultado.Columns.Add("MediaGeral");
			resultado.Columns.Add("Observacao");

			// Present only with the SCORM flag, matching the three template columns that
			// GereArquivo keeps in that case.
			if (habilitarColunasScorm)
			{
				resultado.Columns.Add("StudentId");
				resultado.Columns.Add("QuantidadeDeAcessos", typeof(int));
				resultado.Columns.Add("NotaScorm");
			}

			// Present only when some attribute row exists, matching the 14 template columns that
			// GereArquivo keeps in that case.
			if (existeAtributoAdicional)
			{
				resultado.Columns.Add("Clio");

				resultado.Columns.Add("CodigoCliente");
				resultado.Columns.Add("Estabelecimento");
				resultado.Columns.Add("NomeAgente");
				resultado.Columns.Add("Filial");
				resultado.Columns.Add("NomeFilial");
				resultado.Columns.Add("Regiao");
				resultado.Columns.Add("DataInicioRelacionamento");

				resultado.Columns.Add("Nucleo");
				resultado.Columns.Add("CentroLucro");
				resultado.Columns.Add("NomeCentroLucro");
				resultado.Columns.Add("CanalLogin");
				resultado.Columns.Add("LoginMaster");
				resultado.Columns.Add("Marca");

			}

			return resultado;

		}

		private void PersonalizarColunasSecaoScorm(ExcelWorksheet worksheet, int quantidadeDeLinhas, int qtdDepartamentos)
		{
			// Formats the last SCORM column from row 5 through row 5 plus the row count; with two
			// levels and 100 rows, that is column 56, rows 5 to 105.
			var colunaFinalSecaoScorm = ExportarCursoOnlineConstantes.ColunaFinalSecaoScorm + qtdDepartamentos;
			var linhaFinal = quantidadeDeLinhas > 0
				? 5 + quantidadeDeLinhas
				: 5;
			worksheet.Cells[5, colunaFinalSecaoScorm, linhaFinal, colunaFinalSecaoScorm].Style.Numberformat.Format = "0.00";
		}

		/// <summary>
		/// Loads attribute rows only for the users in the report. The distinct ids go through
		/// DividaListaDeObjetos(2000), one query runs per resulting list, and the results are
		/// concatenated.
		/// </summary>
		private List<UsuarioAtributoAdicional> ObterListaAtributosAdicionais(IEnumerable<RelatorioCursoOnlineUsuarioDTO> cursoConsolidado)
		{
			var resultado = new List<UsuarioAtributoAdicional>();
			var gruposDeIdsUsuario = cursoConsolidado.Select(item => item.IdUsuario).Distinct().ToList()
				.DividaListaDeObjetos(2000);

			foreach (var lista in gruposDeIdsUsuario)
			{
				var atributosAdicionais = _repositorioUsuarioAtributoAdicional.ObterTodosLazy()
					.Where(atributo => lista.Contains(atributo.Usuario.Id)).ToList();
				resultado.AddRange(atributosAdicionais);
			}

			return resultado;
		}

		/// <summary>
		/// Attribute rows of a single user, loaded with one query.
		/// </summary>
		private List<UsuarioAtributoAdicional> ObterListaAtributosAdicionais(RelatorioCursoOnlineUsuarioDTO cursoConsolidado)
		{
			List<UsuarioAtributoAdicional> resultado = new List<UsuarioAtributoAdicional>();
			var idUsuario = cursoConsolidado.IdUsuario;
			var atributosAdicionais = _repositorioUsuarioAtributoAdicional.ObterTodosLazy()
				.Where(atributo => atributo.Usuario.Id == idUsuario).ToList();
			resultado.AddRange(atributosAdicionais);


			return resultado;
		}

		/// <summary>
		/// All attribute rows in the repository, with no user filter; both newer user paths and the
		/// older user sheet use this overload.
		/// </summary>
		private List<UsuarioAtributoAdicional> ObterListaAtributosAdicionais()
		{
			var resultado = new List<UsuarioAtributoAdicional>();
			var atributosAdicionais = _repositorioUsuarioAtributoAdicional.ObterTodosLazy()
				.ToList();
			resultado.AddRange(atributosAdicionais);

			return resultado;
		}

		/// <summary>
		/// Newer trainings sheet: the repository returns pre-aggregated rows per course, and only
		/// the mandatory and voluntary trained counts are derived here.
		/// </summary>
		private byte[] RetornarRelatorioCursoOnLineTreinamentoNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente)
		{
			return ExcelReport.GenerateReport(
				Path.GetFullPath(Configuracoes.TemplateCursoOnlineTreinamentos),
				(workbook) =>
				{
					var worksheet = workbook.Worksheets[1];
					PreencherCabecalhoTreinamentoNovo(worksheet, logoCliente);
					PreencherDadosRelatorioCursoOnlineTreinamentoNovo(worksheet, filtros);
				});
		}

		private void PreencherCabecalhoTreinamentoNovo(ExcelWorksheet worksheet, Image logoCliente)
		{
			worksheet.SetValue(ExportarCursoOnlineConstantes.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
			var imagem = logoCliente.Redimensionar(255, 88);
			var picture = worksheet.Drawings.AddPicture("logoCliente", imagem);
			// Centres the logo in the 88-pixel band, as the newer user header does.
			picture.SetPosition(44 - (imagem.Height / 2), 1);
		}

		private void PreencherDadosRelatorioCursoOnlineTreinamentoNovo(ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
		{
			// Same period mapping as in RetornarRelatorioCursoOnLineUsuarioNovo, except that
			// unknown text throws ArgumentOutOfRangeException here.
			int tipoPeriodoData = 0;

			if (filtros.Periodo.IsNullOrEmpty())
			{
				tipoPeriodoData = 2;
			}
			else
			{
				switch (filtros.Periodo.ToUpper())
				{
					case "INSCRICAO":
						{
							tipoPeriodoData = 0;
							break;
						}
					case "CONCLUSAO":
						{
							tipoPeriodoData = 1;
							break;
						}
					case "INICIO":
						{
							tipoPeriodoData = 2;
							break;
						}
					default:
						{
							throw new ArgumentOutOfRangeException("periodo");
						}
				}
			}
			// The new date fields overwrite the legacy pair on the filters object itself, so the
			// repository query and the caller see the same values afterwards.
			if (filtros.DataInicio.HasValue) { filtros.DataRealiazacaoDe = filtros.DataInicio; }
			if (filtros.DataFim.HasValue) { filtros.DataRealiazacaoAte = filtros.DataFim; }

			// Aggregation happens in the repository, with tipoPeriodoData passed alongside the
			// filters.
			var cursosOnline = _repositorioRelatorioCursoOnlineCursos.ObterDadosTreinamento(filtros, tipoPeriodoData).ToList();

			var colunaFinal = worksheet.Dimension.End.Column;
			#region Definição das colunas

			// Columns without a type hold text; only the decimal hours are numeric.
			DataTable dataTable = new DataTable("Geral");
			dataTable.Columns.Add("IdCursoOnLine");
			dataTable.Columns.Add("Tituto");
			dataTable.Columns.Add("Instituicao");
			dataTable.Columns.Add("Origem");
			dataTable.Columns.Add("Categoria");
			dataTable.Columns.Add("Competencia");
			dataTable.Columns.Add("CargaHoraria");
			dataTable.Columns.Add("CargaHorariaDecimal", typeof(decimal));
			dataTable.Columns.Add("Tipo");
			dataTable.Columns.Add("CursoStatus");
			dataTable.Columns.Add("Grupo");
			dataTable.Columns.Add("QtdeTurma");
			dataTable.Columns.Add("QtdeObrigatorio");
			dataTable.Columns.Add("QtdeObrigatorioPendente");
			dataTable.Columns.Add("QtdeInscritos");
			dataTable.Columns.Add("QtdePedentes");
			dataTable.Columns.Add("EmAndamento");
			dataTable.Columns.Add("Concluido");
			dataTable.Columns.Add("Reprovado");
			dataTable.Columns.Add("QtdeTreinadosObrigatorio");
			dataTable.Columns.Add("QtdeTreinadosVoluntario");
			dataTable.Columns.Add("MediaAvaliacaoPre");
			dataTable.Columns.Add("MediaAvaliacaoPos");
			dataTable.Columns.Add("Pesquisa");
			dataTable.Columns.Add("TotalCertificado");
			dataTable.Columns.Add("TotalCertificadoUnicos");
			dataTable.Columns.Add("QtdeCertificadosAtivos");
			dataTable.Columns.Add("QtdeCertificadosRenovacao");
			dataTable.Columns.Add("QtdeCertificadosExpirado");
			#endregion

			#region Preenchimento da tabela
			foreach (var item in cursosOnline)
			{
				// This is the absolute difference between mandatory learners and pending mandatory
				// learners. For example, 10 mandatory and 3 pending gives 7, and 3 mandatory with
				// 10 pending also gives 7. It stays 0 when there is no mandatory learner or the
				// pending count is null.
				int QtdeTreinadosObrigatorio = 0;
				if (item.QtdeObrigatorio > 0 &&
					item.QtdeObrigatorioPendente >= 0)
				{
					if (item.QtdeObrigatorio > item.QtdeObrigatorioPendente)
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorio.GetValueOrDefault() - item.QtdeObrigatorioPendente.GetValueOrDefault();
					}
					else
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorioPendente.GetValueOrDefault() - item.QtdeObrigatorio.GetValueOrDefault();
					}
				}

				// This is the absolute difference between completions and mandatory trained
				// learners. For example, 12 completed with 7 mandatory trained gives 5, and 4
				// completed with 7 gives 3. It stays 0 when nobody completed.
				int QtdeTreinadosVoluntario = 0;
				if (item.Concluido > 0 && QtdeTreinadosObrigatorio >= 0)
				{
					if (item.Concluido > QtdeTreinadosObrigatorio)
					{
						QtdeTreinadosVoluntario = item.Concluido.GetValueOrDefault() - QtdeTreinadosObrigatorio;
					}
					else
					{
						QtdeTreinadosVoluntario = QtdeTreinadosObrigatorio - item.Concluido.GetValueOrDefault();
					}
				}

				var row = dataTable.NewRow();
				row["IdCursoOnLine"] = item.IdCursoOnLine;
				row["Tituto"] = item.Titulo;
				row["Instituicao"] = item.Instituicao;
				row["Origem"] = item.OrigensConcatenadas;
				row["Categoria"] = item.CategoriasConcatenadas;
				row["Competencia"] = item.CompetenciasConcatenadas;
				row["CargaHoraria"] = item.CargaHoraria;
				row["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(item.CargaHorariaDecimalNova);
				row["Tipo"] = item.TipoDeCursoOnline;
				row["CursoStatus"] = item.CursoStatus;
				row["Grupo"] = item.Grupo;
				row["QtdeTurma"] = item.QtdeTurma;
				row["QtdeObrigatorio"] = item.QtdeObrigatorio;
				row["QtdeObrigatorioPendente"] = item.QtdeObrigatorioPendente;
				row["QtdeInscritos"] = item.QtdeInscritos;
				row["QtdePedentes"] = item.QtdePendentes;
				row["EmAndamento"] = item.EmAndamento;
				row["Concluido"] = item.Concluido;
				row["Reprovado"] = item.Reprovado;
				row["QtdeTreinadosObrigatorio"] = QtdeTreinadosObrigatorio;
				row["QtdeTreinadosVoluntario"] = QtdeTreinadosVoluntario;
				row["MediaAvaliacaoPre"] = item.MediaAvaliacaoPre;
				row["MediaAvaliacaoPos"] = item.MediaAvaliacaoPos;
				// A zero survey count shows as an empty cell.
				row["Pesquisa"] = item.Pesquisa == 0 ? "" : item.Pesquisa.ToString();
				row["TotalCertificado"] = item.TotalCertificado;
				row["TotalCertificadoUnicos"] = item.TotalCertificadoUnicos;
				row["QtdeCertificadosAtivos"] = item.QtdeCertificadosAtivos;
				row["QtdeCertificadosRenovacao"] = item.QtdeCertificadosRenovacao;
				row["QtdeCertificadosExpirado"] = item.QtdeCertificadosExpirado;

				dataTable.Rows.Add(row);
			}
			#endregion

			// With no rows, nothing is loaded and the template is left as it is, unlike on the
			// older sheets, which add a blank row.
			if (dataTable.Rows.Count > 0)
			{
				worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
			}
		}

		/// <summary>
		/// Newer classes sheet, built like the newer trainings sheet but from per-class rows.
		/// </summary>
		private byte[] RetornarRelatorioCursoOnLineTurmaNovo(FiltrosRelatorioCursosDTO filtros, Image logoCliente)
		{
			return ExcelReport.GenerateReport(
				Path.GetFullPath(Configuracoes.TemplateCursoOnlineTurmas),
				(workbook) =>
				{
					var worksheet = workbook.Worksheets[1];
					PreencherCabecalhoTurmaNovo(worksheet, logoCliente);
					PreencherDadosRelatorioCursoOnlineTurmaNovo(worksheet, filtros);
				});
		}

		private void PreencherCabecalhoTurmaNovo(ExcelWorksheet worksheet, Image logoCliente)
		{
			worksheet.SetValue(ExportarCursoOnlineConstantes.DataRelatorio, $"{ObterResource("relatorioEmitidoEm")} {DateTime.Now.ToShortDateString()}");
			var imagem = logoCliente.Redimensionar(255, 88);
			var picture = worksheet.Drawings.AddPicture("logoCliente", imagem);
			picture.SetPosition(44 - (imagem.Height / 2), 1);
		}

		private void PreencherDadosRelatorioCursoOnlineTurmaNovo(ExcelWorksheet worksheet, FiltrosRelatorioCursosDTO filtros)
		{
			// Same period mapping as the newer trainings data: empty text gives 2, and unknown
			// text throws.
			int tipoPeriodoData = 0;

			if (filtros.Periodo.IsNullOrEmpty())
			{
				tipoPeriodoData = 2;
			}
			else
			{
				switch (filtros.Periodo.ToUpper())
				{
					case "INSCRICAO":
						{
							tipoPeriodoData = 0;
							break;
						}
					case "CONCLUSAO":
						{
							tipoPeriodoData = 1;
							break;
						}
					case "INICIO":
						{
							tipoPeriodoData = 2;
							break;
						}
					default:
						{
							throw new ArgumentOutOfRangeException("periodo");
						}
				}
			}
			if (filtros.DataInicio.HasValue) { filtros.DataRealiazacaoDe = filtros.DataInicio; }
			if (filtros.DataFim.HasValue) { filtros.DataRealiazacaoAte = filtros.DataFim; }

			// Per-class rows come aggregated from the repository; the trained counts and available
			// places are derived below.
			var cursosOnline = _repositorioRelatorioCursoOnlineCursos.ObterDadosTurma(filtros, tipoPeriodoData).ToList();

			var colunaFinal = worksheet.Dimension.End.Column;
			#region Definição das colunas

			DataTable dataTable = new DataTable("Geral");
			dataTable.Columns.Add("IdCursoOnLine");
			dataTable.Columns.Add("Tituto");
			dataTable.Columns.Add("Origem");
			dataTable.Columns.Add("Categoria");
			dataTable.Columns.Add("Competencia");
			dataTable.Columns.Add("CargaHoraria");
			dataTable.Columns.Add("CargaHorariaDecimal", typeof(decimal));
			dataTable.Columns.Add("TipoDeCursoOnline");
			dataTable.Columns.Add("CursoStatus");
			dataTable.Columns.Add("Grupo");
			dataTable.Columns.Add("NomeTurma");
			dataTable.Columns.Add("DataInicio");
			dataTable.Columns.Add("DataFim");
			dataTable.Columns.Add("NumeroVagas");
			dataTable.Columns.Add("NumeroVagasDisponiveis");
			dataTable.Columns.Add("QtdeInscritos");
			dataTable.Columns.Add("QtdePedentes");
			dataTable.Columns.Add("EmAndamento");
			dataTable.Columns.Add("Concluido");
			dataTable.Columns.Add("Reprovado");
			dataTable.Columns.Add("QtdeTreinadosObrigatorio");
			dataTable.Columns.Add("QtdeTreinadosVoluntario");
			dataTable.Columns.Add("MediaAvaliacaoPre");
			dataTable.Columns.Add("MediaAvaliacaoPos");
			dataTable.Columns.Add("Pesquisa");
			#endregion

			#region Preenchimento da tabela
			foreach (var item in cursosOnline)
			{
				// Same absolute difference as on the newer trainings sheet: 8 mandatory and 2
				// pending give 6 trained.
				int QtdeTreinadosObrigatorio = 0;
				if (item.QtdeObrigatorio > 0 &&
					item.QtdeObrigatorioPendente >= 0)
				{
					if(item.QtdeObrigatorio > item.QtdeObrigatorioPendente)
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorio.GetValueOrDefault() - item.QtdeObrigatorioPendente.GetValueOrDefault();
					}
					else
					{
						QtdeTreinadosObrigatorio = item.QtdeObrigatorioPendente.GetValueOrDefault() - item.QtdeObrigatorio.GetValueOrDefault();
					}
				}

				// Same rule as on the trainings sheet: 9 completed with 6 mandatory trained gives
				// 3 voluntary.
				int QtdeTreinadosVoluntario = 0;
				if (item.Concluido > 0 && QtdeTreinadosObrigatorio >= 0)
				{
					if (item.Concluido > QtdeTreinadosObrigatorio)
					{
						QtdeTreinadosVoluntario = item.Concluido.GetValueOrDefault() - QtdeTreinadosObrigatorio;
					}
					else
					{
						QtdeTreinadosVoluntario = QtdeTreinadosObrigatorio - item.Concluido.GetValueOrDefault();
					}
				}

				// Places minus enrolled when there are positive places and a known enrolled count,
				// else 0; 25 places and 30 enrolled give -5.
				int VagasDisponiveis = 0;
				if (item.NumeroDeVagas > 0 && item.QtdeInscritos != null)
				{
					VagasDisponiveis = item.NumeroDeVagas.GetValueOrDefault() - item.QtdeInscritos.GetValueOrDefault();
				}

				var row = dataTable.NewRow();
				row["IdCursoOnLine"] = item.IdCursoOnLine;
				row["Tituto"] = item.Titulo;
				row["Origem"] = item.OrigensConcatenadas;
				row["Categoria"] = item.CategoriasConcatenadas;
				row["Competencia"] = item.CompetenciasConcatenadas;
				// Formatted as HH:mm here, while the trainings sheet writes the repository value
				// as it comes.
				row["CargaHoraria"] = item.CargaHoraria.ObterCargaHorariaNoFormatoHHmm();
				row["CargaHorariaDecimal"] = UtilitarioGeral.ObtenhaCargaHorariaDecimal(item.CargaHorariaDecimalNova);
				row["TipoDeCursoOnline"] = item.TipoDeCursoOnline;
				row["CursoStatus"] = item.CursoStatus;
				row["Grupo"] = item.Grupo;
				row["NomeTurma"] = item.NomeTurma;
				row["DataInicio"] = item.DataDeInicio;
				row["DataFim"] = item.DataDeTermino;
				// Zero places show as an empty cell.
				row["NumeroVagas"] = item.NumeroDeVagas == 0 ? "" : item.NumeroDeVagas.ToString();
				row["NumeroVagasDisponiveis"] = VagasDisponiveis;
				row["QtdeInscritos"] = item.QtdeInscritos;
				row["QtdePedentes"] = item.QtdePendentes;
				row["EmAndamento"] = item.EmAndamento;
				row["Concluido"] = item.Concluido;
				row["Reprovado"] = item.Reprovado;
				row["QtdeTreinadosObrigatorio"] = QtdeTreinadosObrigatorio;
				row["QtdeTreinadosVoluntario"] = QtdeTreinadosVoluntario;
				row["MediaAvaliacaoPre"] = item.MediaAvaliacaoPre;
				row["MediaAvaliacaoPos"] = item.MediaAvaliacaoPos;
				row["Pesquisa"] = item.Pesquisa == 0 ? "" : item.Pesquisa.ToString();

				dataTable.Rows.Add(row);
			}
			#endregion

			if (dataTable.Rows.Count > 0)
			{
				worksheet.Cells["A5"].LoadFromDataTable(dataTable, false);
			}
		}

		/// <summary>
		/// Same company check as the in-memory filter of ObterRegistrosDosUsuarios: a record
		/// without a positive IdEmpresa fails.
		/// </summary>
		private bool ValidarEmpresa(RelatorioCursoOnlineUsuarios c)
		{

			if (c.IdEmpresa > 0)
			{
				return c.IdEmpresa == _filtros.IdEmpresa;
			}
			return false;
		}

		/// <summary>
		/// Concluded records compare their conclusion date and the others their record date. With
		/// no start bound, the lifted comparison is false, so the check fails.
		/// </summary>
		private bool ValidarDataInicio(RelatorioCursoOnlineUsuarios registro)
		{
			if (registro.Status != CursoUsuarioStatus.Concluido)
				return registro.DataDoRegistro >= _filtros.DataRealiazacaoDe;
			return registro.DataDeConclusao >= _filtros.DataRealiazacaoDe;
		}


		/// <summary>
		/// Upper-bound counterpart; a null DataRealiazacaoAte also makes it return false.
		/// </summary>
		private bool ValidarDataFim(RelatorioCursoOnlineUsuarios registro)
		{
			if (registro.Status != CursoUsuarioStatus.Concluido)
				return registro.DataDoRegistro <= _filtros.DataRealiazacaoAte;
			return registro.DataDeConclusao <= _filtros.DataRealiazacaoAte;
		}

		private partial class AbaTreinamentos
		{
			/// <summary>
			/// Row of the older trainings sheet, split over two partial declarations;
			/// ObterAbaTreinamentos fills it and PreencherAbaTreinamentos writes it.
			/// </summary>
			public int IdCurso { get; set; }
			public string NomeDoCurso { get; set; }
			public string Instituicao { get; set; }
			public string OrigensConcatenadas { get; set; }
			public string CategoriasConcatenadas { get; set; }
			public string CompetenciasConcatenadas { get; set; }
			/// <summary>
			/// Hours as text with a ':' separator, split again by PreencherAbaTreinamentos to
			/// compute the decimal column.
			/// </summary>
			public string CargaHoraria { get; set; }
			public string TipoDeCursoOnline { get; set; }
			/// <summary>
			/// Taken from the first course row of the group.
			/// </summary>
			public int QuantidadeDeTurmas { get; set; }
			public int PublicoObrigatorioTotal { get; set; }
			public int PublicoObrigatorioPendente { get; set; }
			public int InscricoesTotal { get; set; }
			public int InscricoesConcluido { get; set; }
		}
	}
}

namespace br.ixvanor.produto.geradorderelatorios.Tarefas
{
    public partial class ServicoExportarCursoOnline : IExportarCursoOnline
    {
        #region Estrutura das abas 

        private partial class AbaTreinamentos
        {
            public int InscricoesReprovado { get; set; }
            public int InscricoesEmAndamento { get; set; }
            public int InscricoesAIniciar { get; set; }
            public int TreinadosObrigatorio { get; set; }
            public int TreinadosVoluntario { get; set; }
            /// <summary>
            /// Text, so that the NA label and the F2-formatted averages share a column.
            /// </summary>
            public string MediaAvaliacoesPre { get; set; }
            public string MediaAvaliacoesPos { get; set; }
            public string PesquisasRespondidas { get; set; }
            public int CertificacoesTotal { get; set; }
            public int CertificacoesUsuariosUnicos { get; set; }
            public int CertificadosAtivos { get; set; }
            public int CertificadosEmRenovacao { get; set; }
            public int CertificadosExpirados { get; set; }
        }

        /// <summary>
        /// Row of the older classes sheet, filled by ObterDadosAbaTurmas and written by
        /// PreencherAbaTurmas.
        /// </summary>
        private class AbaTurmas
        {
            public int IdCurso { get; set; }
            public string NomeDoCurso { get; set; }
            public string OrigensConcatenadas { get; set; }
            public string CategoriasConcatenadas { get; set; }
            public string CompetenciasConcatenadas { get; set; }
            public string CargaHoraria { get; set; }
            public string NomeDaTurma { get; set; }
            public DateTime? DataInicial { get; set; }
            public DateTime? DataFinal { get; set; }
            public int? QuantidadeDeVagas { get; set; }
            /// <summary>
            /// Can be negative when more users are enrolled than there are places.
            /// </summary>
            public int? QtdVagasDisponiveis { get; set; }
            public int Inscritos { get; set; }
            public int Concluido { get; set; }
            public int ConcluidoComPend { get; set; }
            public int Reprovado { get; set; }
            public int EmAndamento { get; set; }
            public int AIniciar { get; set; }
            public int TreinadosObrigatorio { get; set; }
            public int TreinadosVoluntario { get; set; }
            public string MediaPre { get; set; }
            public string MediaPos { get; set; }
            public string PesquisasRespondidas { get; set; }
        }

        /// <summary>
        /// Row of the older user sheet; ObterAbaUsuarios formats dates and labels into text before
        /// PreencherAbaUsuarios writes them.
        /// </summary>
        private class AbaUsuarios
        {
            public int IdIdioma { get; set; }
            public int IdCurso { get; set; }
            public int? IdTurma { get; set; }
            public int IdUsuario { get; set; }
            public string NomeDoCurso { get; set; }
            public string NomeDaTurma { get; set; }
            public string OrigensConcatenadas { get; set; }
            public string CategoriasConcatenadas { get; set; }
            public string CompetenciasConcatenadas { get; set; }
            public string TipoDeCursoOnline { get; set; }
            public string CargaHoraria { get; set; }
            public string Documento { get; set; }
            public string Email { get; set; }
            public string Instituicao { get; set; }
            public string NomeDoUsuario { get; set; }
            public string Matricula { get; set; }
            public string Sexo { get; set; }
            public string DataDeAdmissao { get; set; }
            public string Situacao { get; set; }
            public string PublicoAlvo { get; set; }
            public string Rodada { get; set; }
            public int? NumeroRodada { get; set; }
            public int Andamento { get; set; }
            public int? Nota { get; set; }
            public string DataDeInscricao { get; set; }
            public string DataDeInicio { get; set; }
            public string DataDeConclusao { get; set; }
            public string HoraDeConclusao { get; set; }
            public string NomeDaEmpresa { get; set; }
            public string NomeDaDiretoria { get; set; }
            public string NomeDoDepartamento { get; set; }
            public string NomeDaUnidade { get; set; }
            public string NomeDoCargo { get; set; }
            public string NomeDoNivelDoCargo { get; set; }
            public string Status { get; set; }
            public string StatusCurso { get; set; }
            public string MediaPre { get; set; }
            public string MediaPos { get; set; }
            public string StatusDasPesquisas { get; set; }
            /// <summary>
            /// Kept as the enum value rather than a translated label; PreencherAbaUsuarios passes
            /// it into a string column.
            /// </summary>
            public CertificadoUsuarioStatus StatusDoCertificado { get; set; }
            public int? ValidadeDoCertificado { get; set; }
            public string DataDeExpiracaoDoCertificado { get; set; }
            public string DataDeLiberacaoDaRenovacaoDoCertificado { get; set; }
            public string NomeDoLider { get; set; }
            public string DocumentoDoLider { get; set; }
            public string EmailDoLider { get; set; }
            public string MatriculaDoLider { get; set; }
            /// <summary>
            /// ObterAbaUsuarios sets an empty list when the source has no levels, and otherwise the
            /// parts of the '|' split.
            /// </summary>
            public List<string> DepartamentoNiveis { get; set; }
            public string StatusAvaliacaoPos { get; set; }
            public string Observacao { get; set; }
        }

        #endregion
    }
}
