using System;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline
{
    /// <summary>
    /// A row of the online course report view: one course in one language, with one of its
    /// classes when it has any.
    /// </summary>
    public interface IRelatorioCursoOnlineCursos
    {
        int IdIdioma { get; }
        int IdCurso { get; }
        string NomeDoCurso { get; }
        string Instituicao { get; }
        string OrigensConcatenadas { get; }
        string CategoriasConcatenadas { get; }
        string CompetenciasConcatenadas { get; }

        /// <summary>
        /// The workload in decimal hours.
        /// </summary>
        string CargaHoraria { get; }

        CursoOnlineTipo TipoDeCursoOnline { get; }
        int QuantidadeDeTurmas { get; }
        int? IdTurma { get; }
        string NomeDaTurma { get; }
        DateTime? DataInicial { get; }
        DateTime? DataFinal { get; }
        int? QuantidadeDeVagas { get; }
    }
}
