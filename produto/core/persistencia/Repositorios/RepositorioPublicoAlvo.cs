/*
 * Gives NHibernate-backed access to target audiences through the unit of work's session. One
 * method returns a fully loaded list wrapped as an IQueryable, and the other returns a filtered
 * query that the database evaluates.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioPublicoAlvo : IRepositorioPublicoAlvo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPublicoAlvo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Every audience, loaded once per call: the reports match their hierarchies against each
        /// record in memory.
        /// </summary>
        public IQueryable<PublicoAlvo> ObterTodosLazy()
        {
            // ToList runs the query here, so any LINQ the caller adds to the result runs in memory
            // over this snapshot instead of being sent as SQL.
            return _unidadeDeTrabalho.Sessao.Query<PublicoAlvo>().ToList().AsQueryable();
        }

        public IQueryable<PublicoAlvo> ObterTodosOndeLazy(Expression<Func<PublicoAlvo, bool>> condicao)
        {
            // The returned query is not run yet. The condition is translated to SQL when the
            // result is enumerated, so it may use only members that NHibernate can map.
            return _unidadeDeTrabalho.Sessao.Query<PublicoAlvo>().Where(condicao);
        }
    }
}
