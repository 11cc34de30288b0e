/*
 * Turns the rows of two read-only report views, RelatorioCursoPresencialUsuarios and
 * RelatorioCursoPresencialCursos, into ';'-separated files, one file per public Exporte method.
 * Each method reads rows through ObtenhaRegistrosDosUsuarios or ObtenhaRegistrosDosCursos. Those
 * run their query through Consulte and then narrow the result in memory with Filtre. The method
 * then usually keeps the newest record per key by DataDoRegistro, sorts, and maps each row to an
 * array of fields. It hands the lazy sequence to Escreva, which writes the file and returns its
 * path. All labels come from ObterResource in the report's language. ObtenhaRegistrosDosUsuarios
 * also rebuilds _orgaosResponsaveis, which DadosDoUsuario reads, so user rows must be fetched
 * through it first. Every call reads the database again.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios;
using br.ixvanor.produto.lms.persistencia.Repositorios.Iterators.Cache;
using Dapper;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.RelatorioCursoPresencial
{
    /// <summary>
    /// Writes the rows of one view of the in-person course report into ';'-separated files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelCursoPresencial
    {
        /// <summary>
        /// The filters for the run. IdEmpresa 0 and empty lists mean no restriction, and
        /// IdUsuarioLogado decides which companies' rows are visible.
        /// </summary>
        private readonly FiltrosRelatorioCursosDTO _filtros;
        /// <summary>
        /// The target folder, created by Escreva when it is missing; every file of the run is
        /// written here.
        /// </summary>
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        /// <summary>
        /// Its enum name prefixes every file name, so files of different views can share one
        /// folder.
        /// </summary>
        private readonly Enumeradores.eVisaoRelCursoPresencial _visao;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;
        /// <summary>
        /// Not read-only, because each ObtenhaRegistrosDosUsuarios call replaces it for the users
        /// that call read. It is null until the first such call, so DadosDoUsuario can only run
        /// after one.
        /// </summary>
        private CacheOrgaoResponsavel _orgaosResponsaveis;

        public ServicoExportarCSVRelCursoPresencial(FiltrosRelatorioCursosDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            Enumeradores.eVisaoRelCursoPresencial visao, IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            // Only stores its arguments; nothing is read or checked until an Exporte method runs.
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _visao = visao;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        /// <summary>
        /// The paths of the files of the in-person participations, in order: one line per learner
        /// and agenda (42 fields; 9, 40 and 41 decimal).
        /// </summary>
        public List<string> Exporte()
        {
            // Keeps rows that are tied to an agenda and are not awaiting cancellation. It then
            // keeps one row per agenda and learner, the newest by DataDoRegistro: if a learner has
            // records of agenda 7 dated the 1st and the 5th, only the 5th remains. Lines sort by
            // course, class and learner name. The lesson and class titles fill the two
            // caller-chosen course fields. A null EhHistorico counts as current, a null Rodada is
            // written as 1, and missing averages are written as 0.
            var linhas = ObtenhaRegistrosDosUsuarios()
                .Where(x => x.IdAgenda.HasValue && x.StatusNoCurso != CursoUsuarioStatus.CancelamentoSolicitado)
                .GroupBy(x => new { x.IdAgenda, x.IdUsuario })
                .Select(x => x.OrderByDescending(y => y.DataDoRegistro).First())
                .OrderBy(x => x.TituloDoCurso).ThenBy(x => x.TituloDaTurma).ThenBy(x => x.NomeDoUsuario)
                .Select(x => DadosDoCurso(x, x.TituloDaAula, x.TituloDaTurma).Concat(DadosDoUsuario(x)).Concat(new object[]
                {
                    x.StatusNaAgenda == AgendaUsuarioStatus.COMPARECEU ? ObterResource("compareceu") : x.StatusNaAgenda == AgendaUsuarioStatus.FALTOU ? ObterResource("faltou") : x.StatusNaAgenda == AgendaUsuarioStatus.DISPENSADO ? ObterResource("dispensado") : ObterResource("naoInformado"),
                    x.Justificativa,
                    x.EhHistorico == true ? ObterResource("historico") : ObterResource("atual"),
                    x.Rodada ?? 1,
                    StatusNoCurso(x.StatusNoCurso),
                    x.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.Concluido ? ObterResource("Concluido") : x.StatusDasPesquisasNaAula == PesquisasUsuarioStatus.EmAberto ? ObterResource("emAberto") : ObterResource("NA"),
                    x.DataDaAgenda?.ToShortDateString(),
                    string.Empty,
                    x.MediaPreNaAula ?? 0m,
                    x.MediaPosNaAula ?? 0m
                }));
            // The projection is lazy, so it runs, with all its resource lookups, inside Escreva
            // while the file is written. By then the record query has already filled
            // _orgaosResponsaveis.
            return new List<string> { Escreva("Participacoes.csv", linhas) };
        }

        /// <summary>
        /// One line per learner and course, from his latest record (46 fields; 9, 42 and 43
        /// decimal, 32 integer).
        /// </summary>
        public List<string> ExporteConsolidado()
        {
            // Unlike Exporte, this keeps rows without an agenda and groups per course and learner,
            // so each learner's latest record of the course makes one line. The two caller-chosen
            // course fields carry the lesson count and the lessons concluded. The certificate
            // state is N/A when there is no expiry date, and expired once that date is before
            // today. Otherwise it is renewing when EmRenovacao holds, and active if not. For
            // example, a certificate still in date, concluded ten months ago with
            // InicioPeriodoRenovacao 6, shows the renewal label.
            var linhas = ObtenhaRegistrosDosUsuarios()
                .Where(x => x.StatusNoCurso != CursoUsuarioStatus.CancelamentoSolicitado)
                .GroupBy(x => new { x.IdCurso, x.IdUsuario })
                .Select(x => x.OrderByDescending(y => y.DataDoRegistro).First())
                .OrderBy(x => x.TituloDoCurso).ThenBy(x => x.NomeDoUsuario)
                .Select(x => DadosDoCurso(x, x.QuantidadeDeAulas.ToString(), x.QtdAulasConcluidasPresencial.ToString()).Concat(DadosDoUsuario(x)).Concat(new object[]
                {
                    x.Rodada ?? 1,
                    x.PorcentagemDeConclusaoDoCurso.ToString("F2"),
                    x.DataConclusaoCurso?.ToShortDateString(),
                    x.EhHistorico == true ? ObterResource("historico") : ObterResource("atual"),
                    StatusNoCurso(x.StatusNoCurso),
                    x.DataDeExpiracaoDoCertificado?.ToShortDateString() ?? ObterResource("NA"),
                    x.DataDeExpiracaoDoCertificado == null ? ObterResource("NA") : x.DataDeExpiracaoDoCertificado < DateTime.Today ? ObterResource("expirado") : EmRenovacao(x, DateTime.Today) ? ObterResource("Renovar") : ObterResource("Ativo"),
                    x.ExpiraEm?.ToString() ?? ObterResource("NA"),
                    x.InicioPeriodoRenovacao?.ToString() ?? ObterResource("NA"),
                    x.StatusDasPesquisasNoCurso == PesquisasUsuarioStatus.Concluido ? ObterResource("Concluido") : ObterResource("NA"),
                    x.MediaPreNoCurso ?? 0m,
                    x.MediaPosNoCurso ?? 0m,
                    StatusDaAvaliacao(x.CursoPossuiAvaliacaoPos, x.StatusDasAvaliacoesCertPosNoCurso),
                    StatusDaAvaliacao(x.CursoPossuiAvaliacaoEficacia, x.StatusDasAvaliacoesEficaciaNoCurso)
                }));
            return new List<string> { Escreva("Consolidado.csv", linhas) };
        }

        /// <summary>
        /// One line per cancelled enrolment of a learner in a class (10 fields; 9 decimal).
        /// </summary>
        public List<string> ExporteCancelado()
        {
            // The opposite of the other views' filter: only rows awaiting cancellation are kept,
            // one per course, class and learner, the newest. That newest row's DataDoRegistro is
            // written as the date. The workload appears twice, once formatted as hours and minutes
            // and once as the raw decimal.
            var linhas = ObtenhaRegistrosDosUsuarios()
                .Where(x => x.StatusNoCurso == CursoUsuarioStatus.CancelamentoSolicitado)
                .GroupBy(x => new { x.IdCurso, x.IdTurma, x.IdUsuario })
                .Select(x => x.OrderByDescending(y => y.DataDoRegistro).First())
                .OrderBy(x => x.TituloDoCurso).ThenBy(x => x.NomeDoUsuario)
                .Select(x => new object[] { x.IdCurso, x.TituloDoCurso, x.TituloDaTurma, x.Documento, x.Email, x.Matricula, x.NomeDoUsuario, x.DataDoRegistro.ToShortDateString(), x.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(), x.CargaHorariaDoCurso });
            return new List<string> { Escreva("Cancelados.csv", linhas) };
        }

        /// <summary>
        /// One line per class (34 fields; 9 decimal, 12, 13 and 19 to 33 integer).
        /// </summary>
        public List<string> ExporteTurmas()
        {
            // The learners' side of the report: records that have a class, one per class and
            // learner, the newest. The list is built once, so every class below filters the same
            // records.
            var usuarios = ObtenhaRegistrosDosUsuarios().Where(x => x.IdTurma.HasValue)
                .GroupBy(x => new { x.IdTurma, x.IdUsuario })
                .Select(x => x.OrderByDescending(y => y.DataDoRegistro).First())
                .ToList();
            // Builds one line per class from the courses view. It takes the class's row in the
            // report's language when one exists, and its first row otherwise.
            var linhas = ObtenhaRegistrosDosCursos().Where(x => x.IdTurma.HasValue)
                .GroupBy(x => x.IdTurma)
                .Select(x => x.FirstOrDefault(y => y.IdIdioma == _idioma.Id) ?? x.First())
                .OrderBy(x => x.TituloDoCurso).ThenBy(x => x.TituloDaTurma)
                .Select(turma =>
                {
                    var daTurma = usuarios.Where(x => x.IdTurma == turma.IdTurma).ToList();
                    // As the old exporter counts a class, by the status in the class: enrolled are those
                    // inscribed, approved, started, absent or viewed; pending, refused and dispensed apart.
                    var inscritos = daTurma.Where(x => x.StatusNaTurma <= TurmaUsuarioStatus.visualizados).ToList();
                    var treinados = inscritos.Where(x => x.StatusNaTurma == TurmaUsuarioStatus.aprovados).ToList();
                    var faltas = inscritos.Where(x => x.StatusNaTurma == TurmaUsuarioStatus.faltantes).ToList();
                    // Free places are vacancies minus enrolled, and the result can drop below
                    // zero: 20 vacancies and 23 enrolled give -3. Each average uses only enrolled
                    // learners who have a value, is written with two decimals, and is N/A when
                    // none have one; 7.5 and 8 give 7.75 with the culture's decimal separator.
                    // Pending, refused and dispensed are counted over daTurma, because those
                    // statuses fall outside the enrolled set. A null count of answered surveys
                    // adds 0.
                    return new object[]
                    {
                        turma.IdCurso, turma.TituloDoCurso, Texto(turma.CategoriasCursoConcatenadas), Texto(turma.CompetenciasCursoConcatenadas), turma.OrigensConcatenadas,
                        TipoDoCurso(turma.TipoDoCurso), turma.TituloDaAula, turma.TituloDaTurma, turma.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(), turma.CargaHorariaDoCurso,
                        turma.Instrutores, turma.Tutores, turma.QuantidadeDeVagas, turma.QuantidadeDeVagas - inscritos.Count,
                        turma.DataInicioDaTurma?.ToShortDateString(), turma.DataFimDaTurma?.ToShortDateString(), turma.StatusDaTurma,
                        inscritos.Any(x => x.MediaPreNaAula.HasValue) ? inscritos.Where(x => x.MediaPreNaAula.HasValue).Average(x => x.MediaPreNaAula.Value).ToString("F2") : ObterResource("NA"),
                        inscritos.Any(x => x.MediaPosNaAula.HasValue) ? inscritos.Where(x => x.MediaPosNaAula.HasValue).Average(x => x.MediaPosNaAula.Value).ToString("F2") : ObterResource("NA"),
                        turma.NumeroDeVagasPrevistas, inscritos.Count, inscritos.Count(x => x.Publico == CursoUsuarioPublico.Obrigatorio), inscritos.Count(x => x.Publico != CursoUsuarioPublico.Obrigatorio),
                        daTurma.Count(x => x.StatusNaTurma == TurmaUsuarioStatus.pendentes), daTurma.Count(x => x.StatusNaTurma == TurmaUsuarioStatus.reprovados), daTurma.Count(x => x.StatusNaTurma == TurmaUsuarioStatus.dispensados),
                        turma.QtdListaEspera, treinados.Count, treinados.Count(x => x.Publico == CursoUsuarioPublico.Obrigatorio), treinados.Count(x => x.Publico != CursoUsuarioPublico.Obrigatorio),
                        faltas.Count, faltas.Count(x => x.Publico == CursoUsuarioPublico.Obrigatorio), faltas.Count(x => x.Publico != CursoUsuarioPublico.Obrigatorio),
                        inscritos.Sum(x => x.QtdPesquisasRespondidasNaAula ?? 0)
                    };
                });
            return new List<string> { Escreva("Turmas.csv", linhas) };
        }

        /// <summary>
        /// One line per course (46 fields; 10 decimal, 11 to 33 and 41 to 45 integer).
        /// </summary>
        public List<string> ExporteTreinamentos()
        {
            // Every user record is read once, with no status filter, and each course below picks
            // its own records from this list. hoje is fixed here so that every date test in a line
            // uses the same day.
            var usuarios = ObtenhaRegistrosDosUsuarios().ToList();
            var hoje = DateTime.Today;
            // Groups courses by IdCurso. For the titles it keeps the row in the report's language,
            // or else the first row. It also keeps all of the course's rows, so that distinct
            // lesson titles and classes can be counted.
            var linhas = ObtenhaRegistrosDosCursos()
                .GroupBy(x => x.IdCurso)
                .Select(x => new { curso = x.FirstOrDefault(y => y.IdIdioma == _idioma.Id) ?? x.First(), registros = x.ToList() })
                .OrderBy(x => x.curso.TituloDoCurso)
                .Select(c =>
                {
                    var registros = usuarios.Where(x => x.IdCurso == c.curso.IdCurso).ToList();
                    // registros holds every record of the course, often several per learner, and
                    // ultimos keeps the newest one per learner. The sets below count learners
                    // through ultimos but look back into registros for any past video, watched or
                    // absence record.
                    var ultimos = registros.GroupBy(x => x.IdUsuario).Select(x => x.OrderByDescending(y => y.DataDoRegistro).First()).ToList();
                    var video = ultimos.Where(x => registros.Any(y => y.IdUsuario == x.IdUsuario && y.IdVideoAula.HasValue)).ToList();
                    var videoTreinados = video.Where(x => registros.Any(y => y.IdUsuario == x.IdUsuario && y.IdVideoAula.HasValue && y.StatusNaVideoAula == VideoAulaUsuarioStatus.Assistido)).ToList();
                    // In-person learners are those whose latest record is enrolled, not awaiting
                    // cancellation, and tied to a class or an agenda. treinados are the concluded
                    // ones among them.
                    var presencial = ultimos.Where(x => x.StatusNoCurso != CursoUsuarioStatus.NaoInscrito && x.StatusNoCurso != CursoUsuarioStatus.CancelamentoSolicitado && (x.IdTurma.HasValue || x.IdAgenda.HasValue)).ToList();
                    var treinados = presencial.Where(x => x.StatusNoCurso == CursoUsuarioStatus.Concluido).ToList();
                    var ausentes = presencial.Where(x => registros.Any(y => y.IdUsuario == x.IdUsuario && y.StatusNaAgenda == AgendaUsuarioStatus.FALTOU && y.IdAgenda.HasValue)).ToList();
                    // Certificates come from all concluded records, not one per learner: a learner
                    // who concluded in rounds 1 and 2 counts 2 here but 1 in the distinct count
                    // written later.
                    var certificados = registros.Where(x => x.StatusNoCurso == CursoUsuarioStatus.Concluido).ToList();
                    var atuais = certificados.Where(x => x.EhHistorico != true).ToList();
                    // The newest record of the course across all learners. It is null when the
                    // course has no user records, and then its columns are written as empty, N/A
                    // or the 'nao' label.
                    var ultimo = registros.OrderByDescending(x => x.DataDoRegistro).FirstOrDefault();
                    // Yields three fields, total, mandatory and voluntary, so each porPublico call
                    // adds three columns.
                    Func<IEnumerable<RelatorioCursoPresencialUsuarios>, object[]> porPublico = lista => new object[] { lista.Count(), lista.Count(x => x.Publico == CursoUsuarioPublico.Obrigatorio), lista.Count(x => x.Publico != CursoUsuarioPublico.Obrigatorio) };
                    // Fields 0 to 14 are course data and mandatory counts, 15 to 23 the video,
                    // watched and in-person audiences, 24 to 27 in-person status counts, 28 to 33
                    // the trained and absent audiences, and 34 to 45 averages, renewal data and
                    // certificates. The last three counts split the current certificates with no
                    // overlap. A null expiry date fails both lifted comparisons, so it lands only
                    // in the first, valid count. A dated certificate is expired if before today;
                    // otherwise EmRenovacao decides between renewing and valid.
                    return new object[]
                    {
                        c.curso.IdCurso, c.curso.TituloDoCurso, ultimo?.Instituicao, Texto(c.curso.CategoriasCursoConcatenadas), Texto(c.curso.CompetenciasCursoConcatenadas),
                        c.curso.OrigensConcatenadas, TipoDoCurso(c.curso.TipoDoCurso), c.curso.DataDoRegistro.ToShortDateString(), c.curso.StatusDaTurma,
                        c.curso.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(), c.curso.CargaHorariaDoCurso,
                        c.registros.Where(x => x.TituloDaAula != null).Select(x => x.TituloDaAula).Distinct().Count(), c.registros.Where(x => x.IdTurma.HasValue).Select(x => x.IdTurma).Distinct().Count(),
                        ultimos.Count(x => x.Publico == CursoUsuarioPublico.Obrigatorio), ultimos.Count(x => x.Publico == CursoUsuarioPublico.Obrigatorio && x.StatusNoCurso == CursoUsuarioStatus.NaoInscrito)
                    }
                    .Concat(porPublico(video)).Concat(porPublico(videoTreinados)).Concat(porPublico(presencial))
                    .Concat(new object[] { presencial.Count(x => x.StatusNoCurso == CursoUsuarioStatus.Pendente), presencial.Count(x => x.StatusNoCurso == CursoUsuarioStatus.Reprovado), presencial.Count(x => x.StatusNoCurso == CursoUsuarioStatus.Dispensado), 0 })
                    .Concat(porPublico(treinados)).Concat(porPublico(ausentes))
                    .Concat(new object[]
                    {
                        ultimos.Any(x => x.MediaPreNoCurso.HasValue) ? ultimos.Where(x => x.MediaPreNoCurso.HasValue).Average(x => x.MediaPreNoCurso.Value).ToString("F2") : ObterResource("NA"),
                        ultimos.Any(x => x.MediaPosNoCurso.HasValue) ? ultimos.Where(x => x.MediaPosNoCurso.HasValue).Average(x => x.MediaPosNoCurso.Value).ToString("F2") : ObterResource("NA"),
                        ultimos.Count(x => x.StatusDasPesquisasNoCurso == PesquisasUsuarioStatus.Concluido).ToString(),
                        ultimo?.InicioPeriodoRenovacao != null ? ObterResource("sim") : ObterResource("nao"),
                        ultimo != null && ultimo.ExpiraEm == null ? ObterResource("sim") : ObterResource("nao"),
                        ultimo?.ExpiraEm?.ToString() ?? ObterResource("NA"),
                        ultimo?.InicioPeriodoRenovacao?.ToString() ?? ObterResource("NA"),
                        certificados.Count, certificados.Select(x => x.IdUsuario).Distinct().Count(),
                        atuais.Count(x => x.DataDeExpiracaoDoCertificado == null || (x.DataDeExpiracaoDoCertificado >= hoje && !EmRenovacao(x, hoje))),
                        atuais.Count(x => x.DataDeExpiracaoDoCertificado >= hoje && EmRenovacao(x, hoje)),
                        atuais.Count(x => x.DataDeExpiracaoDoCertificado < hoje)
                    }).ToArray();
                });
            return new List<string> { Escreva("Treinamentos.csv", linhas) };
        }

        /// <summary>
        /// The course fields that open the participation lines (10 fields; 9 is the decimal workload).
        /// </summary>
        private object[] DadosDoCurso(RelatorioCursoPresencialUsuarios registro, string sexto, string setimo)
        {
            // Fields 6 and 7 are caller text: the lesson and class titles for Exporte, and the
            // lesson totals for ExporteConsolidado. The workload is written both through
            // ObterCargaHorariaNoFormatoHHmm and as its raw decimal.
            return new object[]
            {
                registro.IdCurso, registro.TituloDoCurso, Texto(registro.CategoriasCursoConcatenadas), Texto(registro.CompetenciasCursoConcatenadas),
                registro.OrigensConcatenadas, TipoDoCurso(registro.TipoDoCurso), sexto, setimo,
                registro.CargaHorariaDoCurso.ObterCargaHorariaNoFormatoHHmm(), registro.CargaHorariaDoCurso
            };
        }

        /// <summary>
        /// The learner's fields (22): identity, organisation ('|'-joined levels in one field), audience and leader.
        /// </summary>
        private object[] DadosDoUsuario(RelatorioCursoPresencialUsuarios registro)
        {
            // Literal 'null' text is removed from DepartamentoNiveis, so 'A|null|B' becomes 'A||B'
            // and keeps the level positions. A gender other than the two known ones writes an
            // empty field. The responsible body comes from the _orgaosResponsaveis that
            // ObtenhaRegistrosDosUsuarios built for the users it read.
            return new object[]
            {
                registro.Instituicao, registro.Documento, registro.Email, registro.Matricula, registro.NomeDoUsuario, StatusDoUsuario(registro.Status),
                (registro.DepartamentoNiveis ?? string.Empty).Replace("null", string.Empty), registro.NomeDaEmpresa, registro.NomeDaDiretoria, registro.NomeDoDepartamento,
                registro.NomeDaUnidade, registro.CargoNivelUsuario, registro.NomeDoCargo,
                registro.Sexo == Sexo.Masculino ? ObterResource("masculino") : registro.Sexo == Sexo.Feminino ? ObterResource("feminino") : string.Empty,
                registro.DataDeAdmissao?.ToShortDateString(),
                registro.Publico == CursoUsuarioPublico.Obrigatorio ? ObterResource("obrigatorio") : ObterResource("voluntario"),
                _orgaosResponsaveis.ObtenhaOrgaoResponsavel(registro.IdUsuario), registro.NomeDoLider, registro.DocumentoDoLider, registro.EmailDoLider, registro.MatriculaDoLider, registro.QtdPesquisasRespondidasNaAula?.ToString()
            };
        }

        /// <summary>
        /// The learners' records of the filtered courses, of the users the logged-in user may see
        /// (those of his companies when he is restricted to some).
        /// </summary>
        private List<RelatorioCursoPresencialUsuarios> ObtenhaRegistrosDosUsuarios()
        {
            // The NOT EXISTS branch and the IN list both key on @IdUsuarioLogado. The optional
            // clauses below are appended only when their filter is set, so their list parameters
            // are expanded only when they hold items.
            var sql = @"SELECT r.* FROM RelatorioCursoPresencialUsuarios r
                        WHERE (NOT EXISTS (SELECT 1 FROM UsuarioRestricaoEmpresa re WHERE re.IdUsuario = @IdUsuarioLogado)
                               OR r.IdEmpresa IN (SELECT re.IdEmpresa FROM UsuarioRestricaoEmpresa re WHERE re.IdUsuario = @IdUsuarioLogado))";
            if (_filtros.IdEmpresa != 0) sql += " AND r.IdEmpresa = @IdEmpresa";
            if (_filtros.Departamentos.Any()) sql += " AND r.IdDepartamento IN @Departamentos";
            if (_filtros.Unidades.Any()) sql += " AND r.IdUnidade IN @Unidades";
            if (_filtros.UsuariosParaConsiderar.Any()) sql += " AND r.IdUsuario IN @UsuariosParaConsiderar";
            // Keeps rows whose EhHistorico is null or 0. This matches the exports, which treat
            // only true as historic.
            if (_filtros.SomenteUltimaRodada) sql += " AND (r.EhHistorico IS NULL OR r.EhHistorico = 0)";
            // The database narrows by visibility, company, department, unit and user. Filtre then
            // narrows by course, origin, date and audience in memory.
            var registros = Filtre(Consulte<RelatorioCursoPresencialUsuarios>(sql), x => x.IdCurso, x => x.IdOrigemDoCurso, x => x.DataDoRegistro, x => x.HierarquiaConsolidadaDoCurso);
            // The learners' responsible bodies in the report's language, read once for all of them as the old exporter does.
            _orgaosResponsaveis = new CacheOrgaoResponsavel(_idioma.Id, registros.Select(x => x.IdUsuario).Distinct().ToList());
            return registros;
        }

        private List<RelatorioCursoPresencialCursos> ObtenhaRegistrosDosCursos()
        {
            // Course rows get no visibility or company restriction, only Filtre's course filters.
            // A class or course with no visible learner therefore still produces a line, with zero
            // counts.
            return Filtre(Consulte<RelatorioCursoPresencialCursos>("SELECT * FROM RelatorioCursoPresencialCursos"), x => x.IdCurso, x => x.IdOrigemDoCurso, x => x.DataDoRegistro, x => x.HierarquiaConsolidadaDoCurso);
        }

        private List<T> Consulte<T>(string sql)
        {
            // Opens a new read-only connection per query and disposes it on leaving. ToList runs
            // inside the using, so all rows are read before the connection closes. The parameter
            // object always carries every filter value, even for SQL that uses none of them.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<T>(sql, new { _filtros.IdUsuarioLogado, _filtros.IdEmpresa, _filtros.Departamentos, _filtros.Unidades, _filtros.UsuariosParaConsiderar }).ToList();
            }
        }

        /// <summary>
        /// The course filters: courses, origins, the period of the record and the target audiences
        /// (an audience matches when the course's hierarchy contains its own).
        /// </summary>
        private List<T> Filtre<T>(List<T> registros, Func<T, int> curso, Func<T, int> origem, Func<T, DateTime> data, Func<T, string> hierarquia)
        {
            // Audience hierarchies are read only when the audience filter is set, once per call.
            // An empty list filter or a null date lets every row through.
            var hierarquias = new List<string>();
            if (_filtros.PublicosAlvo.Any())
            {
                using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
                {
                    hierarquias = conexao.Query<string>("SELECT Hierarquia FROM PublicoAlvo WHERE Id IN @PublicosAlvo", new { _filtros.PublicosAlvo }).ToList();
                }
            }
            // The end date covers its whole day: an end at 15:30 becomes 23:59:59.9999999 of the
            // same day. The start date is compared with its time as given. A row matches an
            // audience when the audience's hierarchy text is a substring of the row's. Null
            // audience hierarchies never match, and a null row hierarchy is tested as empty text.
            return registros.Where(x => (!_filtros.Cursos.Any() || _filtros.Cursos.Contains(curso(x)))
                                        && (!_filtros.Origens.Any() || _filtros.Origens.Contains(origem(x)))
                                        && (_filtros.DataRealiazacaoDe == null || data(x) >= _filtros.DataRealiazacaoDe)
                                        && (_filtros.DataRealiazacaoAte == null || data(x) <= _filtros.DataRealiazacaoAte.Value.Date.AddDays(1).AddTicks(-1))
                                        && (!_filtros.PublicosAlvo.Any() || hierarquias.Any(h => h != null && (hierarquia(x) ?? string.Empty).Contains(h))))
                .ToList();
        }

        /// <summary>
        /// Writes one line per row, its fields joined by ';' (a ';' inside a text becomes ','), numbers in the current culture.
        /// </summary>
        private string Escreva(string nomeArquivo, IEnumerable<IEnumerable<object>> linhas)
        {
            // Creating a folder that already exists does nothing, so every export can call this.
            Directory.CreateDirectory(_diretorio);
            // The name is the view's enum name, an underscore, then the given file name.
            var caminho = Path.Combine(_diretorio, $"{_visao}_{nomeArquivo}");
            // Existing files are overwritten, and no header row is written. Convert.ToString gives
            // empty text for null fields. Carriage returns and line feeds become spaces, so a
            // record never spills onto a second line. Under a culture with ',' as the decimal
            // separator, 1.5 is written '1,5', which does not clash with the ';' separator.
            File.WriteAllLines(caminho, linhas.Select(linha => string.Join(";", linha.Select(valor => Convert.ToString(valor, CultureInfo.CurrentCulture)?.Replace(';', ',').Replace("\r", " ").Replace("\n", " ")))));
            return caminho;
        }

        /// <summary>
        /// The renewal period opens InicioPeriodoRenovacao months after the course was concluded.
        /// </summary>
        private static bool EmRenovacao(RelatorioCursoPresencialUsuarios registro, DateTime hoje)
        {
            // Both values must be set; otherwise the result is false. A course concluded on day 10
            // with InicioPeriodoRenovacao 6 is renewing from day 10 six months later onward.
            // AddMonths clamps month ends: day 31 plus one month into a 30-day month gives day 30.
            return registro.InicioPeriodoRenovacao.HasValue && registro.DataConclusaoCurso.HasValue && registro.DataConclusaoCurso.Value.AddMonths(registro.InicioPeriodoRenovacao.Value) <= hoje;
        }

        private string Texto(string concatenado)
        {
            // Removes trailing spaces and commas, so 'A, B, ' becomes 'A, B'. Null or empty input
            // gives empty text.
            return string.IsNullOrEmpty(concatenado) ? string.Empty : concatenado.TrimEnd(' ', ',');
        }

        private string TipoDoCurso(CursoPresencialTipo tipo)
        {
            // Hibrido joins the in-person and webinar labels with '/'. Any value other than
            // Presencial and Hibrido writes the webinar label.
            return tipo == CursoPresencialTipo.Presencial ? ObterResource("cursoPresencial") : tipo == CursoPresencialTipo.Hibrido ? ObterResource("cursoPresencial") + "/" + ObterResource("Webinar") : ObterResource("Webinar");
        }

        private string StatusDoUsuario(UsuarioStatus status)
        {
            // Any status not listed here is written with the active label.
            switch (status)
            {
                case UsuarioStatus.Inativo: return ObterResource("Inativo");
                case UsuarioStatus.Bloqueado: return ObterResource("bloqueado");
                case UsuarioStatus.Demitido: return ObterResource("demitido");
                case UsuarioStatus.SemConfirmacao: return ObterResource("SemConfirmacao");
                default: return ObterResource("Ativo");
            }
        }

        private string StatusNoCurso(CursoUsuarioStatus status)
        {
            // Inscrito is written with the 'aIniciar' label. Any other unlisted status,
            // CancelamentoSolicitado included, writes the not-enrolled label.
            switch (status)
            {
                case CursoUsuarioStatus.Concluido: return ObterResource("Concluido");
                case CursoUsuarioStatus.Reprovado: return ObterResource("reprovado");
                case CursoUsuarioStatus.Dispensado: return ObterResource("dispensado");
                case CursoUsuarioStatus.Faltou: return ObterResource("faltou");
                case CursoUsuarioStatus.EmAndamento: return ObterResource("emAndamento");
                case CursoUsuarioStatus.Inscrito: return ObterResource("aIniciar");
                case CursoUsuarioStatus.Pendente: return ObterResource("Pendente");
                default: return ObterResource("naoInscrito");
            }
        }

        /// <summary>
        /// The learner's status in an evaluation of the course, as the old exporter writes it; N/A when the course has none.
        /// </summary>
        private string StatusDaAvaliacao(bool cursoPossui, PesquisasUsuarioStatus status)
        {
            // Concluded maps to the 'concluida' key here, while course statuses use 'Concluido'.
            // Unlisted statuses give the not-enrolled label.
            if (!cursoPossui) return ObterResource("NA");
            switch (status)
            {
                case PesquisasUsuarioStatus.Inscrito: return ObterResource("aIniciar");
                case PesquisasUsuarioStatus.EmAndamento: return ObterResource("emAndamento");
                case PesquisasUsuarioStatus.Concluido: return ObterResource("concluida");
                case PesquisasUsuarioStatus.Reprovado: return ObterResource("reprovado");
                default: return ObterResource("naoInscrito");
            }
        }

        private string ObterResource(string resourceName)
        {
            // Makes one repository lookup per call, by resource name and the language's Sigla. The
            // exports call it for many fields of every row.
            return _repositorioGlobalizationResources.ObterPorNameECulture(resourceName, _idioma.Sigla).ResourceValue;
        }
    }
}
