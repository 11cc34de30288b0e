using System;
using System.Collections.Generic;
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

        public void AdicionarItens(int idTarefa, List<string> nomesDosArquivos)
        {
            throw new NotImplementedException("Report: CursosOnline, all views and the chunked path (J7)");
        }
    }
}
