using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// An online course with one of its learners' records (none: IdUsuario null); Status holds the
    /// CursoUsuarioStatus number.
    /// </summary>
    public class ParticipacaoCursoOnlineDTO
    {
        public int IdCurso { get; set; }
        public string Curso { get; set; }
        public decimal? CargaHoraria { get; set; }
        public decimal? Custo { get; set; }
        public string SiglaMoeda { get; set; }
        public int? IdUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public string Matricula { get; set; }
        public int? Status { get; set; }
        public DateTime? DataInscricao { get; set; }
        public DateTime? DataDeConclusao { get; set; }
    }
}
