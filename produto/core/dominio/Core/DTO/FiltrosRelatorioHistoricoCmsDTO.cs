using System;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The filters of the content participation history report.
    /// </summary>
    public class FiltrosRelatorioHistoricoCmsDTO
    {
        public DateTime? DataFim { get; set; }
    }
}
