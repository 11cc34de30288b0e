/*
 * Holds one learner's row of the consolidated path report as plain settable values: identity and
 * organisation, leader, path status and content counts.
 */
using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha
{
    /// <summary>
    /// One learner's row of the consolidated learning path report.
    /// </summary>
    public class TrilhaConsolidadaDTO
    {
        public string Matricula { get; set; }
        public string Documento { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string Empresa { get; set; }
        public string Diretoria { get; set; }
        public string Departamento { get; set; }
        public string Cargo { get; set; }
        public string NiveDeCargo { get; set; }
        public string EmpresaUnidade { get; set; }
        public string Pais { get; set; }
        public string Estado { get; set; }
        public string Cidade { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// DataAdmissao is DateTime?, while DataConclusao further down is text.
        /// </summary>
        public DateTime? DataAdmissao { get; set; }
        public string VinculoTrilha { get; set; }
        public string Inscricao { get; set; }
        public string DocumentoLider { get; set; }
        public string MatriculaLider { get; set; }
        public string NomeLider { get; set; }
        public string EmailLider { get; set; }
        public string StatusTrilha { get; set; }
        /// <summary>
        /// Progresso is text; the numeric content counts below are separate values, and nothing
        /// here derives one from the other.
        /// </summary>
        public string Progresso { get; set; }
        /// <summary>
        /// TotalConteudos, QuantidadeConcluido, QuantidadePendente and QuantidadeEmAndamento are
        /// plain ints, so unset counts read 0; this class does not make them add up.
        /// </summary>
        public int TotalConteudos { get; set; }
        public int QuantidadeConcluido { get; set; }
        public int QuantidadePendente { get; set; }
        public int IdUsuario { get; set; }
        public string CentroCusto { get; set; }
        public string DepartamentoNiveis { get; set; }
        public int QuantidadeEmAndamento { get; set; }
        public string DataConclusao { get; set; }
        public string ProgressoConteudoIndividual { get; set; }
        /// <summary>
        /// The final assessment grade is kept as text.
        /// </summary>
        public string NotaAvaliacaoFinal { get; set; }
    }
}
