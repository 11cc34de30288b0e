/*
 * Carries one course row of the online trainings summary as settable counts and averages. It has
 * no logic, so totals such as QtdeInscritos are not checked against their parts.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico
{
    /// <summary>
    /// One online course of the trainings view, with its enrolment and certificate counts.
    /// </summary>
    public class RelatorioCursoOnlineTreinamentoDTO
    {
        public int IdCursoOnLine { get; set; }
        public string Titulo { get; set; }
        public string Instituicao { get; set; }
        public string OrigensConcatenadas { get; set; }
        public string CategoriasConcatenadas { get; set; }
        public string CompetenciasConcatenadas { get; set; }
        public string CargaHoraria { get; set; }
        public string CargaHorariaDecimalNova { get; set; }
        public string TipoDeCursoOnline { get; set; }
        public string CursoStatus { get; set; }
        public string Grupo { get; set; }
        public int QtdeTurma { get; set; }
        /// <summary>
        /// Mandatory counts are nullable, so null and zero can differ.
        /// </summary>
        public int? QtdeObrigatorio { get; set; }
        public int? QtdeObrigatorioPendente { get; set; }
        public int QtdeInscritos { get; set; }
        public int QtdePendentes { get; set; }
        public int EmAndamento { get; set; }
        /// <summary>
        /// Concluido is int?, while EmAndamento and Reprovado are plain int.
        /// </summary>
        public int? Concluido { get; set; }
        public int Reprovado { get; set; }
        /// <summary>
        /// Non-nullable decimals, so an unset average reads 0 rather than null.
        /// </summary>
        public decimal MediaAvaliacaoPre { get; set; }
        public decimal MediaAvaliacaoPos { get; set; }
        public int Pesquisa { get; set; }
        public int TotalCertificado { get; set; }
        /// <summary>
        /// TotalCertificadoUnicos is kept apart from TotalCertificado; the active, renewal and
        /// expired counts beside them are plain ints.
        /// </summary>
        public int TotalCertificadoUnicos { get; set; }
        public int QtdeCertificadosAtivos { get; set; }
        public int QtdeCertificadosRenovacao { get; set; }
        public int QtdeCertificadosExpirado { get; set; }
    }
}
