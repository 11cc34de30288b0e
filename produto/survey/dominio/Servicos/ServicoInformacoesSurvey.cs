/*
 * A domain service that holds the two survey repository interfaces, for responses and for surveys,
 * in read-only fields set by its constructor.
 */
using br.ixvanor.produto.survey.dominio.Repositorios;

namespace br.ixvanor.produto.survey.dominio.Servicos
{
    public class ServicoInformacoesSurvey
    {
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        private readonly IRepositorioAvaliacaoPesquisa _repositorioAvaliacaoPesquisa;

        public ServicoInformacoesSurvey(
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            IRepositorioAvaliacaoPesquisa repositorioAvaliacaoPesquisa)
        {
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _repositorioAvaliacaoPesquisa = repositorioAvaliacaoPesquisa;
        }
    }
}
