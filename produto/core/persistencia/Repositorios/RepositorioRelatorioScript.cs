/*
 * Loads a report script by id from the unit of work's NHibernate session and returns it as an
 * IRelatorioScript.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioRelatorioScript
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRelatorioScript(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IRelatorioScript ObterPorId(int id)
        {
            // Session.Get returns null when no script has this id.
            return _unidadeDeTrabalho.Sessao.Get<RelatorioScript>(id);
        }
    }
}
