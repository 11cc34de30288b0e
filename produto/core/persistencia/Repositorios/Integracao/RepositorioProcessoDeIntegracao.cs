/*
 * Keeps the injected unit of work for session access; it declares no queries of its own.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Integracao
{
    public class RepositorioProcessoDeIntegracao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioProcessoDeIntegracao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
