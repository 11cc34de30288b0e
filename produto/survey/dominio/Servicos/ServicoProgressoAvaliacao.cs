/*
 * A domain service that holds one response repository interface in a read-only field set by its
 * constructor.
 */
using br.ixvanor.produto.survey.dominio.Repositorios;

namespace br.ixvanor.produto.survey.dominio.Servicos
{
    public class ServicoProgressoAvaliacao
    {
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;

        public ServicoProgressoAvaliacao(IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta)
        {
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
        }
    }
}
