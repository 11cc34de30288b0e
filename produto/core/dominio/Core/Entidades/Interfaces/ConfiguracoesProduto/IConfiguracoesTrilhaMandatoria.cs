using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto
{
    /// <summary>
    /// The settings of the mandatory learning paths.
    /// </summary>
    public interface IConfiguracoesTrilhaMandatoria
    {
        IEnumerable<IConfiguracoesTrilhaMandatoriaTraducao> Traducoes { get; }
    }
}
