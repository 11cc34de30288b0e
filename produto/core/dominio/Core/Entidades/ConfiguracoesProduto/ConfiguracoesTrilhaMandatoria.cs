using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.ConfiguracoesProduto
{
    /// <summary>
    /// A configuration of the mandatory learning path; one of them is the active one.
    /// </summary>
    public class ConfiguracoesTrilhaMandatoria : IConfiguracoesTrilhaMandatoria
    {
        public virtual int Id { get; set; }
        public virtual bool Ativo { get; set; }
        public virtual IList<ConfiguracoesTrilhaMandatoriaTraducao> Traducoes { get; set; } = new List<ConfiguracoesTrilhaMandatoriaTraducao>();

        IEnumerable<IConfiguracoesTrilhaMandatoriaTraducao> IConfiguracoesTrilhaMandatoria.Traducoes => Traducoes;
    }
}
