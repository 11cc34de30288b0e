/*
 * Keeps the unit of work received in its constructor in a read-only field. It declares no other
 * members and holds no other state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioLancamentoHistorico
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioLancamentoHistorico(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
