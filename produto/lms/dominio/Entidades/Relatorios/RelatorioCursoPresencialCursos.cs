/*
 * Report row for in-person courses, one per course, class and language, exposed as
 * IRelatorioCursoPresencialCursos and queried through
 * IRepositorioRelatorioCursoPresencialCursos.ObterTodosLazy. It only carries data: titles,
 * concatenated lists, schedule and class dates, survey flags and vacancy counts.
 */
using System;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.lms.dominio.Entidades.Relatorios
{
    /// <summary>
    /// One record of an in-person course per class and language (table RelatorioCursoPresencialCursos).
    /// </summary>
    public class RelatorioCursoPresencialCursos : IRelatorioCursoPresencialCursos
    {
        public int Id { get; set; }
        public int IdCurso { get; set; }
        public int IdOrigemDoCurso { get; set; }
        /// <summary>
        /// Nullable, like the class start and end dates, so a row may lack class data.
        /// </summary>
        public int? IdTurma { get; set; }
        public int IdIdioma { get; set; }
        public string HierarquiaConsolidadaDoCurso { get; set; }
        public DateTime DataDoRegistro { get; set; }
        public DateTime? DataDaAgenda { get; set; }
        public DateTime? DataDeCriacaoDaVideoAula { get; set; }
        public string TituloDoCurso { get; set; }
        public string CategoriasCursoConcatenadas { get; set; }
        public string CompetenciasCursoConcatenadas { get; set; }
        public string OrigensConcatenadas { get; set; }
        public string TituloDaAula { get; set; }
        public string TituloDaTurma { get; set; }
        public string Instrutores { get; set; }
        public string Tutores { get; set; }
        public CursoPresencialTipo TipoDoCurso { get; set; }
        /// <summary>
        /// Nullable flags, so readers must tell false apart from no value.
        /// </summary>
        public bool? AulaPossuiAvaliacaoPre { get; set; }
        public bool? AulaPossuiAvaliacaoPos { get; set; }
        public bool? AulaPossuiPesquisa { get; set; }
        /// <summary>
        /// Two separate counts: the class's vacancies and the number of vacancies forecast.
        /// </summary>
        public int QuantidadeDeVagas { get; set; }
        public int NumeroDeVagasPrevistas { get; set; }
        /// <summary>
        /// The workload is a decimal here, not text as in the online reports.
        /// </summary>
        public decimal CargaHorariaDoCurso { get; set; }
        public DateTime? DataInicioDaTurma { get; set; }
        public DateTime? DataFimDaTurma { get; set; }
        /// <summary>
        /// The class status comes as text, not as an enum.
        /// </summary>
        public string StatusDaTurma { get; set; }
        public int QtdListaEspera { get; set; }
    }
}
