/*
 * Attaches a list of file names to a task as its items.
 */
using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    public interface IServicoTarefasInformacao
    {
        void AdicionarItens(int idTarefa, List<string> nomesDosArquivos);
    }
}
