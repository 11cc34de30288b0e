using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The filters of the target audience report, sent as the task's JSON and handed whole to its iterator.
    /// </summary>
    public class FiltrosRelatorioPublicoAlvoDTO
    {
        /// <summary>
        /// Part of the audience's name (none: any name).
        /// </summary>
        public string Nome { get; set; }

        /// <summary>
        /// The statuses wanted (PublicoAlvoStatus numbers; none: every status).
        /// </summary>
        public List<int> Status { get; set; } = new List<int>();

        /// <summary>
        /// Part of one of the audience's rules, as "Campo: Valor" (none: any rules).
        /// </summary>
        public string Regra { get; set; }
    }
}
