/*
 * Declares a task runner that takes a TarefasInformacaoDTO and returns a string.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Servicos
{
    public interface IExecucaoDeTarefas
    {
        string Gerar(TarefasInformacaoDTO parametros);
    }
}
