using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto
{
    /// <summary>
    /// The mandatory learning path's title in one language; it may hold tags replaced per user.
    /// </summary>
    public interface IConfiguracoesTrilhaMandatoriaTraducao : ITraducao
    {
        string TituloTrilha { get; }
    }
}
