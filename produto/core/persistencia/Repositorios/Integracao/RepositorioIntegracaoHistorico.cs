/*
 * Keeps the injected unit of work for session access; it declares no queries of its own.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Integracao
{
    public class RepositorioIntegracaoHistorico
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioIntegracaoHistorico(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
