/*
 * Holds the injected unit of work; it declares no methods besides its constructor.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Integracao
{
    public class RepositorioIntegracaoW3AcervoPDI
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioIntegracaoW3AcervoPDI(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
