/*
 * An application service that keeps three repositories in read-only fields set by its constructor.
 * The three are the class-response repository, the lms learner repository and the course-survey
 * repository. ServicoAvaliacaoPesquisa takes this service as a dependency.
 */
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoTurmaAvaliacaoPesquisaResposta
    {
        private readonly RepositorioTurmaAvaliacaoPesquisaResposta _repositorioTurmaAvaliacaoPesquisaResposta;
        private readonly RepositorioAluno _repositorioAluno;
        private readonly RepositorioCursoAvaliacaoPesquisa _repositorioCursoAvaliacaoPesquisa;

        public ServicoTurmaAvaliacaoPesquisaResposta(
            RepositorioTurmaAvaliacaoPesquisaResposta repositorioTurmaAvaliacaoPesquisaResposta,
            RepositorioAluno repositorioAluno,
            RepositorioCursoAvaliacaoPesquisa repositorioCursoAvaliacaoPesquisa)
        {
            _repositorioTurmaAvaliacaoPesquisaResposta = repositorioTurmaAvaliacaoPesquisaResposta;
            _repositorioAluno = repositorioAluno;
            _repositorioCursoAvaliacaoPesquisa = repositorioCursoAvaliacaoPesquisa;
        }
    }
}
