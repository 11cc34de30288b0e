/*
 * Supplies, read-only, the columns of the per-learner in-person course report. These cover where
 * the enrolment sits, the learner's state at each level, scores, completion counts, certificate
 * and renewal periods, and the identity and organisation of the learner and the leader.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// A row of the in-person course report per learner: one learner's enrolment in a course,
    /// lesson, class or schedule, with the learner's organisation data.
    /// </summary>
    public interface IRelatorioCursoPresencialUsuarios
    {
        int IdUsuario { get; }
        int IdCurso { get; }
        int IdOrigemDoCurso { get; }
        int? IdEmpresa { get; }
        int? IdDepartamento { get; }
        int? IdUnidade { get; }
        /// <summary>
        /// The user, course, origin and language ids are non-nullable; the class, schedule, lesson
        /// and video lesson ids may be absent, depending on the level the row sits at.
        /// </summary>
        int? IdTurma { get; }
        int? IdAgenda { get; }
        int? IdAula { get; }
        int? IdVideoAula { get; }
        int IdIdioma { get; }
        string HierarquiaConsolidadaDoCurso { get; }
        DateTime DataDoRegistro { get; }
        DateTime? DataDaAgenda { get; }
        DateTime? DataDeAdmissao { get; }
        DateTime? DataDeExpiracaoDoCertificado { get; }
        DateTime? DataConclusaoCurso { get; }
        bool? EhHistorico { get; }
        int? Rodada { get; }
        /// <summary>
        /// The learner's state is kept per level: class, schedule (nullable), video lesson, lesson
        /// and course, each with its own enumeration.
        /// </summary>
        TurmaUsuarioStatus StatusNaTurma { get; }
        CursoUsuarioPublico Publico { get; }
        CursoPresencialTipo TipoDoCurso { get; }
        /// <summary>
        /// Status is the user's account status, separate from the per-level states around it.
        /// </summary>
        UsuarioStatus Status { get; }
        Sexo? Sexo { get; }
        AgendaUsuarioStatus? StatusNaAgenda { get; }
        VideoAulaUsuarioStatus StatusNaVideoAula { get; }
        AulaUsuarioSatus StatusNaAulaVideo { get; }
        CursoUsuarioStatus StatusNoCurso { get; }
        /// <summary>
        /// Survey and assessment states are tracked for the lesson and for the course, including
        /// certification post-tests and effectiveness assessments, the latter also for the manager.
        /// </summary>
        PesquisasUsuarioStatus StatusDasPesquisasNaAula { get; }
        PesquisasUsuarioStatus StatusDasPesquisasNoCurso { get; }
        PesquisasUsuarioStatus StatusDasAvaliacoesCertPosNoCurso { get; }
        PesquisasUsuarioStatus StatusDasAvaliacoesEficaciaNoCurso { get; }
        PesquisasUsuarioStatus StatusDasAvaliacoesEficaciaGestorNoCurso { get; }
        decimal? MediaPreNaAula { get; }
        decimal? MediaPosNaAula { get; }
        decimal? MediaPreNoCurso { get; }
        decimal? MediaPosNoCurso { get; }
        int? QtdPesquisasRespondidasNaAula { get; }
        decimal CargaHorariaDoCurso { get; }
        /// <summary>
        /// Completion is a decimal percentage, kept alongside the total number of lessons and the
        /// counts of in-person and video lessons completed.
        /// </summary>
        decimal PorcentagemDeConclusaoDoCurso { get; }
        int QuantidadeDeAulas { get; }
        int QtdAulasConcluidasPresencial { get; }
        int QtdAulasConcluidasVideo { get; }
        /// <summary>
        /// The expiry, renewal-start and post-course waiting periods are nullable integers; the two
        /// flags after them say whether the course has post-assessments and effectiveness
        /// assessments.
        /// </summary>
        int? ExpiraEm { get; }
        int? InicioPeriodoRenovacao { get; }
        int? DiasEsperaPosCursoParticipante { get; }
        int? DiasEsperaPosCursoGestor { get; }
        bool CursoPossuiAvaliacaoPos { get; }
        bool CursoPossuiAvaliacaoEficacia { get; }
        string TituloDoCurso { get; }
        string TituloDaAula { get; }
        string TituloDaTurma { get; }
        string CategoriasCursoConcatenadas { get; }
        string CompetenciasCursoConcatenadas { get; }
        string OrigensConcatenadas { get; }
        string CargoNivelUsuario { get; }
        string Instituicao { get; }
        string Documento { get; }
        string Email { get; }
        string Matricula { get; }
        string NomeDoUsuario { get; }
        string NomeDaEmpresa { get; }
        string NomeDaDiretoria { get; }
        string NomeDoDepartamento { get; }
        string NomeDaUnidade { get; }
        string NomeDoCargo { get; }
        string Justificativa { get; }
        string DocumentoDoLider { get; }
        string EmailDoLider { get; }
        string MatriculaDoLider { get; }
        string NomeDoLider { get; }
        /// <summary>
        /// The department levels come as one string here, not as an array.
        /// </summary>
        string DepartamentoNiveis { get; }
    }
}
