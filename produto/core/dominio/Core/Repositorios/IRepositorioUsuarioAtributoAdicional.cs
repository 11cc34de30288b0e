/*
 * Exposes users' additional attributes as a deferred query that the caller can keep filtering.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioUsuarioAtributoAdicional
    {
        IQueryable<UsuarioAtributoAdicional> ObterTodosLazy();
    }
}
