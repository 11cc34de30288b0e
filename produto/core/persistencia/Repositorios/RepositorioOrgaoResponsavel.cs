/*
 * Keeps the unit of work handed to its constructor in a readonly field and has no query or write
 * methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioOrgaoResponsavel
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioOrgaoResponsavel(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
