using System;

namespace br.ixvanor.produto.lms.dominio.DTO
{
    /// <summary>
    /// A course the user took (online or in person) with the user's status in it: Tipo is the
    /// resource name of the kind of course, Status a CursoUsuarioStatus number.
    /// </summary>
    public class CursoDoAlunoDTO
    {
        public string Titulo { get; set; }
        public string Tipo { get; set; }
        public decimal? CargaHoraria { get; set; }
        public int Status { get; set; }
        public int? MotivoReprovacao { get; set; }
        public DateTime? DataConclusao { get; set; }
    }
}
