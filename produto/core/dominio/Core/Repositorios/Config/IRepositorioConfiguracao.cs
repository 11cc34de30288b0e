using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Config;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios.Config
{
    public interface IRepositorioConfiguracao
    {
        /// <summary>
        /// The setting of the given name, or null when there is none.
        /// </summary>
        IConfiguracao ObterConfiguracao(string nome);
    }
}
