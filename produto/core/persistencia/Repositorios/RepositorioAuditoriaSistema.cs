/*
 * Holds the injected unit of work; it declares no methods besides its constructor.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioAuditoriaSistema
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAuditoriaSistema(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
