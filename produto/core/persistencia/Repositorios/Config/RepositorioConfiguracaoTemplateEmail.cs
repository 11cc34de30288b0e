/*
 * Keeps the injected unit of work for session access; it declares no queries.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Config
{
    public class RepositorioConfiguracaoTemplateEmail
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracaoTemplateEmail(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
