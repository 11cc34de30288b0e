/*
 * Exposes one learner's enrolment in an in-person course for the per-course report. It carries
 * ids, the status in the in-person and video parts, test and reaction scores, the course and class
 * history as nested objects, certificate dates, and the learner's identity, workplace and manager.
 */
using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// One learner's enrolment in an in-person course, as the per-course report reads it.
    /// </summary>
    public interface IRelatorioCursoPresencialInscrito
    {
        int IdCurso { get; }
        int IdUsuario { get; }
        int? IdAula { get; }
        int? IdTurma { get; }
        int? CursoExpiraEm { get; }
        bool? EhHistorico { get; }
        bool EhObrigatorio { get; }
        DateTime? DataInicioRenovacaoCertificado { get; }
        DateTime? DataExpiracaoCertificado { get; }
        /// <summary>
        /// The in-person part and the video part each keep their own course status.
        /// </summary>
        CursoUsuarioStatus StatusNoCursoPresencial { get; }
        CursoUsuarioStatus StatusNoCursoVideo { get; }
        decimal? NotaPreTeste { get; }
        decimal? NotaPosTeste { get; }
        decimal? NotaPesquisaReacao { get; }
        /// <summary>
        /// The course and the class history come as nested report objects rather than as flat
        /// columns.
        /// </summary>
        IRelatorioCursoPresencialCurso Curso { get; }
        string UsuarioLogin { get; }
        string UsuarioNome { get; }
        string UsuarioEmail { get; }
        string UsuarioLocal { get; }
        string UsuarioDepartamento { get; }
        string UsuarioCargo { get; }
        string UsuarioGestorNome { get; }
        DateTime? UsuarioRehired { get; }
        IRelatorioCursoPresencialTurmaHistorico TurmaHistorico { get; }
        DateTime? UsuarioStatusCursoInicio { get; }
        DateTime? UsuarioStatusCursoFim { get; }
        string UsuarioStatusCursoNome { get; }
        CursoEncerramentoTipo? EncerramentoTipo { get; }
        bool? FeedbackFaltaObrigatorioDemandado { get; }
        DateTime? DataAprovacao { get; }
        string PesquisaSatisfacaoNota { get; }
        DateTime? ValidadeCertificadoInicio { get; }
        DateTime? UltimoLogCertificadoData { get; }
        DateTime? RenovacaoProximoPrazoEm { get; }
        string OrigensConcatenadas { get; }
        string TagString { get; }
        string ApprovedGestor { get; }
        /// <summary>
        /// Unlike every other member here, the last assessment grade has a setter, so it can be
        /// written after the row is read.
        /// </summary>
        string UltimoLogAvalicaoNota { get; set; }
        /// <summary>
        /// The post-test assessment logs come as a sequence, one entry per log.
        /// </summary>
        IEnumerable<IRelatorioCursoPresencialAvaliacaoLog> PosTesteAvaliacaoLogs { get; }
    }
}
