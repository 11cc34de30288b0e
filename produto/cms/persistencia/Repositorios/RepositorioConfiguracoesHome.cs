/*
 * Keeps the unit of work passed to its constructor in a read-only field; no member in the class
 * uses it.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConfiguracoesHome
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracoesHome(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
