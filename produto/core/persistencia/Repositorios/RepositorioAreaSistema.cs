/*
 * Keeps the injected unit of work for session access; it declares no queries.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioAreaSistema
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAreaSistema(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
