/*
 * Holds the filter values a course report request carries. Every list starts as a new empty
 * List<int>, so Count and foreach work without a null check unless null is assigned afterwards.
 */
using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the course reports (in-person, approval flow, online), sent as the task's JSON.
    /// An empty list means no restriction on that field.
    /// </summary>
    public class FiltrosRelatorioCursosDTO
    {
        public int IdUsuarioLogado { get; set; }
        public int IdIdioma { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// This is one pair of nullable dates. DataInicio and DataFim below form a second pair,
        /// with UsarFiltroNovoDeData, Periodo and TipoData beside them, and nothing in this class
        /// picks between the two pairs.
        /// </summary>
        public DateTime? DataRealiazacaoDe { get; set; }
        public DateTime? DataRealiazacaoAte { get; set; }
        public List<int> PublicosAlvo { get; set; } = new List<int>();
        public List<int> Cursos { get; set; } = new List<int>();
        public List<int> Origens { get; set; } = new List<int>();
        public List<int> Departamentos { get; set; } = new List<int>();
        public List<int> Unidades { get; set; } = new List<int>();
        public List<int> GrupoCurso { get; set; } = new List<int>();
        public List<int> CursoStatus { get; set; } = new List<int>();
        public List<int> StatusDosUsuarios { get; set; } = new List<int>();
        public List<int> UsuariosParaConsiderar { get; set; } = new List<int>();
        /// <summary>
        /// Booleans default to false and ints to 0 when a JSON payload omits them.
        /// </summary>
        public bool SomenteUltimaRodada { get; set; }
        public bool IncluirInscricoesCanceladas { get; set; }
        public bool EhTutoria { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public bool UsarFiltroNovoDeData { get; set; }
        public string Periodo { get; set; }
        public int TipoData { get; set; }
        public bool PublicoCurso { get; set; }
        public bool PublicoUsuario { get; set; }
    }
}
