/*
 * Exposes the RelatorioCursoOnlineUsuarios records as an NHibernate LINQ query on the unit of
 * work's session, typed by its interface.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoOnlineUsuarios : IRepositorioRelatorioCursoOnlineUsuarios
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRelatorioCursoOnlineUsuarios(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Nothing runs here. The query executes when the caller enumerates it, so that must happen
        /// while the session is still open. Any filter or projection the caller adds is translated
        /// into the same SQL.
        /// </summary>
        public IQueryable<IRelatorioCursoOnlineUsuarios> ObterTodosLazy()
        {
            return _unidadeDeTrabalho.Sessao.Query<RelatorioCursoOnlineUsuarios>();
        }
    }
}
