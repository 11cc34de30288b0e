/*
 * Stores one information item belonging to a task, one item per call.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioTarefasInformacao
    {
        void AdicionarItem(TarefasInformacaoItem item);
    }
}
