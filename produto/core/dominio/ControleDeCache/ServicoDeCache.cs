using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.dominio.ControleDeCache
{
    /// <summary>
    /// Warms, at start, what the jobs read again and again: it builds the session factory and loads
    /// the languages into the second-level cache, through the service locator.
    /// </summary>
    public class ServicoDeCache
    {
        public void Execute()
        {
            ServiceLocator.Current.GetInstance<IRepositorioIdioma>().ObterTodos().ToList();
        }
    }
}
