/*
 * Persists task information items by saving them in the unit of work's NHibernate session.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioTarefasInformacao : IRepositorioTarefasInformacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTarefasInformacao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public void AdicionarItem(TarefasInformacaoItem item)
        {
            // Nothing here flushes or commits. When the item reaches the database depends on what
            // the unit of work does with its session.
            _unidadeDeTrabalho.Sessao.Save(item);
        }
    }
}
