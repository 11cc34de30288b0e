/*
 * Report row for a learner in an in-person course, exposed as IRelatorioCursoPresencialUsuarios
 * and queried through IRepositorioRelatorioCursoPresencialUsuarios.ObterTodosLazy. Each row ties
 * the user to a course and, optionally, to a class, a schedule, a lesson and a video lesson. It
 * then adds the statuses at each of those levels, survey and evaluation results, progress counts,
 * certificate timing, and denormalised organisation and leader fields. It holds no logic, so all
 * counts and percentages arrive already computed.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios
{
    /// <summary>
    /// One record of a learner in an in-person course (view RelatorioCursoPresencialUsuarios).
    /// </summary>
    public class RelatorioCursoPresencialUsuarios : IRelatorioCursoPresencialUsuarios
    {
        public int Id { get; set; }
        public int IdUsuario { get; set; }
        public int IdCurso { get; set; }
        public int IdOrigemDoCurso { get; set; }
        /// <summary>
        /// The company, department, unit, class, schedule, lesson and video lesson ids are
        /// nullable, so a row need not reach every level.
        /// </summary>
        public int? IdEmpresa { get; set; }
        public int? IdDepartamento { get; set; }
        public int? IdUnidade { get; set; }
        public int? IdTurma { get; set; }
        public int? IdAgenda { get; set; }
        public int? IdAula { get; set; }
        public int? IdVideoAula { get; set; }
        public int IdIdioma { get; set; }
        public string HierarquiaConsolidadaDoCurso { get; set; }
        public DateTime DataDoRegistro { get; set; }
        public DateTime? DataDaAgenda { get; set; }
        public DateTime? DataDeAdmissao { get; set; }
        public DateTime? DataDeExpiracaoDoCertificado { get; set; }
        public DateTime? DataConclusaoCurso { get; set; }
        /// <summary>
        /// Nullable flag, so having no value is different from false.
        /// </summary>
        public bool? EhHistorico { get; set; }
        public int? Rodada { get; set; }
        /// <summary>
        /// The statuses at class, schedule, video lesson, lesson and course level are separate
        /// columns, and only the schedule status is nullable.
        /// </summary>
        public TurmaUsuarioStatus StatusNaTurma { get; set; }
        public CursoUsuarioPublico Publico { get; set; }
        public CursoPresencialTipo TipoDoCurso { get; set; }
        public UsuarioStatus Status { get; set; }
        public Sexo? Sexo { get; set; }
        public AgendaUsuarioStatus? StatusNaAgenda { get; set; }
        public VideoAulaUsuarioStatus StatusNaVideoAula { get; set; }
        public AulaUsuarioSatus StatusNaAulaVideo { get; set; }
        public CursoUsuarioStatus StatusNoCurso { get; set; }
        /// <summary>
        /// Survey statuses are kept per lesson and per course. The course also has separate
        /// statuses for the CertPos evaluation, the effectiveness evaluation and the manager's
        /// effectiveness evaluation.
        /// </summary>
        public PesquisasUsuarioStatus StatusDasPesquisasNaAula { get; set; }
        public PesquisasUsuarioStatus StatusDasPesquisasNoCurso { get; set; }
        public PesquisasUsuarioStatus StatusDasAvaliacoesCertPosNoCurso { get; set; }
        public PesquisasUsuarioStatus StatusDasAvaliacoesEficaciaNoCurso { get; set; }
        public PesquisasUsuarioStatus StatusDasAvaliacoesEficaciaGestorNoCurso { get; set; }
        /// <summary>
        /// The pre and post averages, per lesson and per course, are nullable decimals.
        /// </summary>
        public decimal? MediaPreNaAula { get; set; }
        public decimal? MediaPosNaAula { get; set; }
        public decimal? MediaPreNoCurso { get; set; }
        public decimal? MediaPosNoCurso { get; set; }
        public int? QtdPesquisasRespondidasNaAula { get; set; }
        public decimal CargaHorariaDoCurso { get; set; }
        /// <summary>
        /// Arrives precomputed; nothing here derives it from QuantidadeDeAulas and the
        /// completed-lesson counts.
        /// </summary>
        public decimal PorcentagemDeConclusaoDoCurso { get; set; }
        public int QuantidadeDeAulas { get; set; }
        /// <summary>
        /// Completed lessons are counted separately for in-person and video attendance.
        /// </summary>
        public int QtdAulasConcluidasPresencial { get; set; }
        public int QtdAulasConcluidasVideo { get; set; }
        /// <summary>
        /// Certificate and waiting-period settings are nullable integers, so a course without these
        /// settings leaves them empty.
        /// </summary>
        public int? ExpiraEm { get; set; }
        public int? InicioPeriodoRenovacao { get; set; }
        public int? DiasEsperaPosCursoParticipante { get; set; }
        public int? DiasEsperaPosCursoGestor { get; set; }
        /// <summary>
        /// Non-nullable flags that say whether the course has a post evaluation and an
        /// effectiveness evaluation.
        /// </summary>
        public bool CursoPossuiAvaliacaoPos { get; set; }
        public bool CursoPossuiAvaliacaoEficacia { get; set; }
        public string TituloDoCurso { get; set; }
        public string TituloDaAula { get; set; }
        public string TituloDaTurma { get; set; }
        public string CategoriasCursoConcatenadas { get; set; }
        public string CompetenciasCursoConcatenadas { get; set; }
        public string OrigensConcatenadas { get; set; }
        public string CargoNivelUsuario { get; set; }
        public string Instituicao { get; set; }
        public string Documento { get; set; }
        public string Email { get; set; }
        public string Matricula { get; set; }
        public string NomeDoUsuario { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string NomeDaDiretoria { get; set; }
        public string NomeDoDepartamento { get; set; }
        public string NomeDaUnidade { get; set; }
        public string NomeDoCargo { get; set; }
        public string Justificativa { get; set; }
        public string DocumentoDoLider { get; set; }
        public string EmailDoLider { get; set; }
        public string MatriculaDoLider { get; set; }
        public string NomeDoLider { get; set; }
        public string DepartamentoNiveis { get; set; }
    }
}
