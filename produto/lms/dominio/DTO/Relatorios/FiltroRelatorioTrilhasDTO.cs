using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the learning path reports, sent as the task's JSON.
    /// </summary>
    public class FiltroRelatorioTrilhasDTO
    {
        public int IdUsuarioLogado { get; set; }
        public int IdIdioma { get; set; }
        public int IdTrilha { get; set; }
        public DateTime? Fim { get; set; }
    }
}
