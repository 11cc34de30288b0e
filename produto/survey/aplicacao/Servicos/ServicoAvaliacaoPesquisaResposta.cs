/*
 * An application service that holds the response repository interface,
 * ServicoCursoAvaliacaoPesquisa and ServicoAvaliacaoPesquisa. Because it takes
 * ServicoAvaliacaoPesquisa as a constructor argument, that service and all of its dependencies are
 * built first. ServicoSurvey takes this service in turn.
 */
using br.ixvanor.produto.survey.dominio.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoAvaliacaoPesquisaResposta
    {
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        private readonly ServicoCursoAvaliacaoPesquisa _servicoCursoAvaliacaoPesquisa;
        private readonly ServicoAvaliacaoPesquisa _servicoAvaliacaoPesquisa;

        public ServicoAvaliacaoPesquisaResposta(
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            ServicoCursoAvaliacaoPesquisa servicoCursoAvaliacaoPesquisa,
            ServicoAvaliacaoPesquisa servicoAvaliacaoPesquisa)
        {
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _servicoCursoAvaliacaoPesquisa = servicoCursoAvaliacaoPesquisa;
            _servicoAvaliacaoPesquisa = servicoAvaliacaoPesquisa;
        }
    }
}
