using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the participation (hours) and investment reports; Ano 0 means every year.
    /// </summary>
    public class FiltrosRelatorioHorasParticipacoesDTO
    {
        public int IdUsuarioLogado { get; set; }
        public int Ano { get; set; }
        public bool EhGestor { get; set; }
        public List<int> IdsLiderados { get; set; } = new List<int>();
    }
}
