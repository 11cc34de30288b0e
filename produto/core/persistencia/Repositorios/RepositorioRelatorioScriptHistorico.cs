/*
 * Adds report script history records to the unit of work's NHibernate session.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioRelatorioScriptHistorico
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRelatorioScriptHistorico(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public void Adicionar(RelatorioScriptHistorico historico)
        {
            // Save attaches the record to the session and assigns its identifier. Nothing in this
            // method flushes or commits the change.
            _unidadeDeTrabalho.Sessao.Save(historico);
        }
    }
}
