/*
 * Describes, read-only, the course data attached to a logged enrolment: titles, origins,
 * categories and competencies as text, plus the type, the workload and the renewal settings.
 */
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// The course of an enrolment, as logged for the per-course report.
    /// </summary>
    public interface IRelatorioCursoPresencialCurso
    {
        int IdCurso { get; }
        int IdLog { get; }
        int IdIdioma { get; }
        string TituloDoCurso { get; }
        string Instituicao { get; }
        string OrigensConcatenadas { get; }
        CursoPresencialTipo TipoDoCurso { get; }
        string Categorias { get; }
        string Competencias { get; }
        decimal CargaHorariaDoCurso { get; }
        /// <summary>
        /// The renewal flags and the expiry and renewal-start numbers are nullable, so a course may
        /// leave them unset.
        /// </summary>
        bool? PossuiRenovacao { get; }
        bool? RealizacaoIlimitada { get; }
        int? ExpiraEm { get; }
        int? InicioPeriodoRenovacao { get; }
    }
}
