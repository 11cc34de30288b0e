/*
 * Attaches stored files to a task as information items through the repository and commits them
 * together.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoTarefasInformacao : IServicoTarefasInformacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioTarefasInformacao _repositorioTarefasInformacao;

        public ServicoTarefasInformacao(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioTarefasInformacao repositorioTarefasInformacao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioTarefasInformacao = repositorioTarefasInformacao;
        }

        /// <summary>
        /// Records each stored file of the task as one of its items.
        /// </summary>
        public void AdicionarItens(int idTarefa, List<string> nomesDosArquivos)
        {
            // Each name becomes one item with the same task id. Duplicate names give duplicate
            // items, and a null list throws before anything is added.
            foreach (var nomeDoArquivo in nomesDosArquivos)
            {
                _repositorioTarefasInformacao.AdicionarItem(new TarefasInformacaoItem { IdTarefa = idTarefa, IdentificadorBlob = nomeDoArquivo });
            }
            // One commit after the loop, so all items of the call are saved together. An empty
            // list adds nothing but still calls Salvar.
            _unidadeDeTrabalho.Salvar();
        }
    }
}
