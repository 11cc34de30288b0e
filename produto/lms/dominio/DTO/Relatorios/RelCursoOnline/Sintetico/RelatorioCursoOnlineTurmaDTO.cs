/*
 * Carries one class row of the online course summary: course descriptors, the class's name and
 * period, and its seat and enrolment counts, all as settable values with no logic.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico
{
    /// <summary>
    /// One class of an online course for the classes view, with its seats and enrolment counts.
    /// </summary>
    public class RelatorioCursoOnlineTurmaDTO
    {
        public int IdCursoOnLine { get; set; }
        public string Titulo { get; set; }
        public string OrigensConcatenadas { get; set; }
        public string CategoriasConcatenadas { get; set; }
        public string CompetenciasConcatenadas { get; set; }
        public string CargaHoraria { get; set; }
        public string CargaHorariaDecimalNova { get; set; }
        public string TipoDeCursoOnline { get; set; }
        public string CursoStatus { get; set; }
        public string Grupo { get; set; }
        public string NomeTurma { get; set; }
        /// <summary>
        /// Start and end come as text, unlike the DateTime fields in other rows.
        /// </summary>
        public string DataDeInicio { get; set; }
        public string DataDeTermino { get; set; }
        /// <summary>
        /// Seats and enrolments are nullable here, though QtdeInscritos is a plain int in the
        /// trainings view.
        /// </summary>
        public int? NumeroDeVagas { get; set; }
        public int? QtdeInscritos { get; set; }
        public int QtdePendentes { get; set; }
        public int EmAndamento { get; set; }
        public int? Concluido { get; set; }
        public int Reprovado { get; set; }
        public int? QtdeObrigatorio { get; set; }
        public int? QtdeObrigatorioPendente { get; set; }
        /// <summary>
        /// Averages are non-nullable decimals, reading 0 when unset.
        /// </summary>
        public decimal MediaAvaliacaoPre { get; set; }
        public decimal MediaAvaliacaoPos { get; set; }
        public int Pesquisa { get; set; }
    }
}
