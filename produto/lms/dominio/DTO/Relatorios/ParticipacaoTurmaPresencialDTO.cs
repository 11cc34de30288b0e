using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// An in-person class with one of its enrolments (none: IdUsuario null).
    /// </summary>
    public class ParticipacaoTurmaPresencialDTO
    {
        public int IdTurma { get; set; }
        public string Curso { get; set; }
        public string Turma { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public decimal? CargaHoraria { get; set; }
        public int? IdUsuario { get; set; }
        public string NomeUsuario { get; set; }
        public string Matricula { get; set; }
        public bool? Presente { get; set; }
    }
}
