/*
 * Exposes target audiences as deferred queries, either all of them or filtered by an expression,
 * which the caller can refine further.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioPublicoAlvo
    {
        IQueryable<PublicoAlvo> ObterTodosLazy();
        IQueryable<PublicoAlvo> ObterTodosOndeLazy(Expression<Func<PublicoAlvo, bool>> condicao);
    }
}
