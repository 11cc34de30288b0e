using System;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The filters of the coupon redemption report.
    /// </summary>
    public class FiltrosRelatorioResgateCuponsDTO
    {
        public int IdUsuarioLogado { get; set; }
        public DateTime? Inicio { get; set; }
        public DateTime? Fim { get; set; }
        public int? Status { get; set; }
    }
}
