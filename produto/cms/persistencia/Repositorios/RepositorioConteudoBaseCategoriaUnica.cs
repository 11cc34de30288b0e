/*
 * Keeps the unit of work given to its constructor in a read-only field; no member in the class
 * reads it.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConteudoBaseCategoriaUnica
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConteudoBaseCategoriaUnica(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
