/*
 * Carries one learner-course row of the online course report as plain settable properties with no
 * logic. Many values, such as the concatenated origins, categories and competencies, are already
 * text. Dates stay DateTime? and counts and grades keep numeric types.
 */
using System;

namespace br.ixvanor.produto.lms.dominio.DTO.CursoOnline
{
    /// <summary>
    /// One learner's record in an online course for the users view: course, user, organisation,
    /// leader, progress, certificate, assessment and SCORM data.
    /// </summary>
    public class RelatorioCursoOnlineUsuarioDTO
    {
        public int IdCurso { get; set; }
        public int IdUsuario { get; set; }
        public string NomeDoCurso { get; set; }
        public string OrigensConcatenadas { get; set; }
        public string CategoriasConcatenadas { get; set; }
        public string CompetenciasConcatenadas { get; set; }
        public string TipoDeCursoOnline { get; set; }
        public string CargaHoraria { get; set; }
        /// <summary>
        /// Held alongside CargaHoraria as a second text form of the workload; both are strings, so
        /// no arithmetic happens on them here.
        /// </summary>
        public string CargaHorariaDecimalNova { get; set; }
        public string CursoStatus { get; set; }
        public string Grupo { get; set; }
        public string NomeDaTurma { get; set; }
        public string Instituicao { get; set; }
        public string Documento { get; set; }
        public string Matricula { get; set; }
        public string NomeDoUsuario { get; set; }
        public string NomeCivilDoUsuario { get; set; }
        public string Email { get; set; }
        public string Situacao { get; set; }
        public string Status { get; set; }
        public string NomeDaEmpresa { get; set; }
        public string NomeDaDiretoria { get; set; }
        public string DepartamentoNiveis { get; set; }
        public string NomeDoCentroCusto { get; set; }
        public string NomeDaUnidade { get; set; }
        public string NomeDoCargo { get; set; }
        public string NomeDoNivelDoCargo { get; set; }
        public string Sexo { get; set; }
        public DateTime? DataDeAdmissao { get; set; }
        public string PublicoAlvo { get; set; }
        public string OrgaoResponsavel { get; set; }
        public string DocumentoDoLider { get; set; }
        public string MatriculaDoLider { get; set; }
        public string NomeDoLider { get; set; }
        public string EmailDoLider { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads 0, whereas Nota below is int? and can be absent.
        /// </summary>
        public int Andamento { get; set; }
        public int? Nota { get; set; }
        public DateTime? DataDeInscricao { get; set; }
        public DateTime? DataDeInicio { get; set; }
        public DateTime? DataDeConclusao { get; set; }
        /// <summary>
        /// Completion time is kept as text, apart from DataDeConclusao.
        /// </summary>
        public string HoraDeConclusao { get; set; }
        /// <summary>
        /// Rodada is text and NumeroRodada its nullable numeric counterpart; neither is derived
        /// from the other here.
        /// </summary>
        public string Rodada { get; set; }
        public int? NumeroRodada { get; set; }
        /// <summary>
        /// Validity is nullable, and the renewal and expiry dates beside it are nullable too, so
        /// any of the three may be missing.
        /// </summary>
        public int? ValidadeDoCertificado { get; set; }
        public DateTime? DataDeLiberacaoDaRenovacaoDoCertificado { get; set; }
        public DateTime? DataDeExpiracaoDoCertificado { get; set; }
        public string StatusDoCertificado { get; set; }
        public decimal? MediaPre { get; set; }
        public decimal? MediaPos { get; set; }
        public string StatusDasPesquisas { get; set; }
        /// <summary>
        /// Pending corrections as a plain int, so an unset count reads zero.
        /// </summary>
        public int CorrecaoPendentes { get; set; }
        public string StatusCurso { get; set; }
        /// <summary>
        /// MediaGeral is an int while MediaPre and MediaPos are decimal?, so this overall average
        /// carries no fraction and cannot be null.
        /// </summary>
        public int MediaGeral { get; set; }
        public string Observacao { get; set; }
        public string StudentId { get; set; }
        public int QuantidadeDeAcessos { get; set; }
        /// <summary>
        /// Decimal and nullable, unlike Nota, which is a whole number.
        /// </summary>
        public decimal? NotaScorm { get; set; }
    }
}
