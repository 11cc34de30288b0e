/*
 * Supplies the columns of an in-person course report row: titles; categories, competencies and
 * origins joined as text; instructors and tutors as text; assessment flags; vacancies; workload;
 * and the class's dates and status.
 */
using System;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial
{
    /// <summary>
    /// A row of the in-person course report: one course, lesson, class and schedule in one language.
    /// </summary>
    public interface IRelatorioCursoPresencialCursos
    {
        int IdCurso { get; }
        int IdOrigemDoCurso { get; }
        /// <summary>
        /// The class id is nullable, so a row can stand for a course with no class.
        /// </summary>
        int? IdTurma { get; }
        int IdIdioma { get; }
        string HierarquiaConsolidadaDoCurso { get; }
        DateTime DataDoRegistro { get; }
        DateTime? DataDaAgenda { get; }
        DateTime? DataDeCriacaoDaVideoAula { get; }
        string TituloDoCurso { get; }
        string CategoriasCursoConcatenadas { get; }
        string CompetenciasCursoConcatenadas { get; }
        string OrigensConcatenadas { get; }
        string TituloDaAula { get; }
        string TituloDaTurma { get; }
        string Instrutores { get; }
        string Tutores { get; }
        CursoPresencialTipo TipoDoCurso { get; }
        /// <summary>
        /// The lesson's pre-test, post-test and survey flags are nullable booleans.
        /// </summary>
        bool? AulaPossuiAvaliacaoPre { get; }
        bool? AulaPossuiAvaliacaoPos { get; }
        bool? AulaPossuiPesquisa { get; }
        /// <summary>
        /// Actual and planned vacancies are kept apart, next to the waiting-list count at the end.
        /// </summary>
        int QuantidadeDeVagas { get; }
        int NumeroDeVagasPrevistas { get; }
        decimal CargaHorariaDoCurso { get; }
        DateTime? DataInicioDaTurma { get; }
        DateTime? DataFimDaTurma { get; }
        string StatusDaTurma { get; }
        int QtdListaEspera { get; }
    }
}
