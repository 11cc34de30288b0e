/*
 * Read-only report row that NHibernate fills through RelatorioCursoOnlineCursosMap and hands out
 * as IRelatorioCursoOnlineCursos. Every property is virtual so NHibernate can build proxies over
 * it. The class holds no logic: the course fields repeat on each row and only the class fields
 * change from row to row.
 */
using System;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline
{
    /// <summary>
    /// A row of the view RelatorioCursoOnlineCursos: one course in its language with one of its classes.
    /// </summary>
    public class RelatorioCursoOnlineCursos : IRelatorioCursoOnlineCursos
    {
        /// <summary>
        /// Taken from the source row as is; the map assigns it instead of generating it.
        /// </summary>
        public virtual int Id { get; set; }
        public virtual int IdIdioma { get; set; }
        public virtual int IdCurso { get; set; }
        public virtual string NomeDoCurso { get; set; }
        public virtual string Instituicao { get; set; }
        public virtual string OrigensConcatenadas { get; set; }
        public virtual string CategoriasConcatenadas { get; set; }
        public virtual string CompetenciasConcatenadas { get; set; }
        public virtual string CargaHoraria { get; set; }
        public virtual CursoOnlineTipo TipoDeCursoOnline { get; set; }
        public virtual int QuantidadeDeTurmas { get; set; }
        /// <summary>
        /// The class id, name, dates and vacancies are all nullable, so code reading a row must
        /// handle a course row with no class values.
        /// </summary>
        public virtual int? IdTurma { get; set; }
        public virtual string NomeDaTurma { get; set; }
        public virtual DateTime? DataInicial { get; set; }
        public virtual DateTime? DataFinal { get; set; }
        public virtual int? QuantidadeDeVagas { get; set; }
    }
}
