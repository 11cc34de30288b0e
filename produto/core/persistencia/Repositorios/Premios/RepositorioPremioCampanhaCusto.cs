/*
 * Holds the injected unit of work; it declares no methods besides its constructor.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Premios
{
    public class RepositorioPremioCampanhaCusto
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPremioCampanhaCusto(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
