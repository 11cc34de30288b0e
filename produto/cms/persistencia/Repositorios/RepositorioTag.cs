/*
 * Keeps the unit of work passed to its constructor in a read-only field; no member reads it.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioTag
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTag(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
