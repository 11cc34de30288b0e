/*
 * Exposes PremioRelatorio rows as a LINQ query over the unit of work's NHibernate session.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Premios
{
    public class RepositorioPremioRelatorio : IRepositorioPremioRelatorio
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPremioRelatorio(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<PremioRelatorio> ObterTodosLazy()
        {
            // No SQL runs here. Caller filters are translated and executed on enumeration, so the
            // session must still be open then.
            return _unidadeDeTrabalho.Sessao.Query<PremioRelatorio>();
        }
    }
}
