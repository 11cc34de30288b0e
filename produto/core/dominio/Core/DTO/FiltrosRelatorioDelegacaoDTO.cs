/*
 * Filter values for the delegation report.
 */
using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;

namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The filters of the leaders' delegation report.
    /// </summary>
    public class FiltrosRelatorioDelegacaoDTO
    {
        public int IdUsuarioLogado { get; set; }
        public IEnumerable<int> IdsEmpresas { get; set; }
        /// <summary>
        /// Inicio, Fim and UsuarioStatus are nullable, so each one can be left unset.
        /// </summary>
        public DateTime? Inicio { get; set; }
        public DateTime? Fim { get; set; }
        public UsuarioStatus? UsuarioStatus { get; set; }
        public IEnumerable<LiderModulo> ModulosSistemas { get; set; }
    }
}
