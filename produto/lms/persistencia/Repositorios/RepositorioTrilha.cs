/*
 * Loads a Trilha by its key through the unit of work's NHibernate session.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilha : IRepositorioTrilha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTrilha(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Session.Get returns the instance the session already tracks when there is one, and null
        /// when no row has that id.
        /// </summary>
        public Trilha ObterPorId(int id)
        {
            return _unidadeDeTrabalho.Sessao.Get<Trilha>(id);
        }
    }
}
