/*
 * Exposes the users' additional attributes as a deferred NHibernate query on the unit of work's
 * session.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuarioAtributoAdicional : IRepositorioUsuarioAtributoAdicional
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuarioAtributoAdicional(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<UsuarioAtributoAdicional> ObterTodosLazy()
        {
            // Nothing is loaded here. Filters the caller adds are translated to SQL when the query
            // is enumerated.
            return _unidadeDeTrabalho.Sessao.Query<UsuarioAtributoAdicional>();
        }
    }
}
