/*
 * The top-level survey service, holding eleven collaborators in read-only fields that are set once
 * by the constructor. It sits at the head of the survey dependency chain: it takes
 * ServicoAvaliacaoPesquisaResposta, which itself needs ServicoAvaliacaoPesquisa, and it also takes
 * ServicoAvaliacaoPesquisa directly. From the domain layer it takes ServicoProgressoAvaliacao and
 * ServicoInformacoesSurvey, and from the lms namespace it takes ServicoAluno.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.survey.dominio.Repositorios;
using br.ixvanor.produto.survey.dominio.Servicos;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoSurvey
    {
        private readonly ServicoAvaliacaoPesquisaResposta _servicoAvaliacaoPesquisaResposta;
        private readonly ServicoAvaliacaoPesquisa _servicoAvaliacaoPesquisa;
        private readonly ServicoAvaliacaoPesquisaCategoria _servicoAvaliacaoPesquisaCategoria;
        /// <summary>
        /// A domain service that also reads through IRepositorioAvaliacaoPesquisaResposta, an
        /// interface this class holds as well.
        /// </summary>
        private readonly ServicoProgressoAvaliacao _servicoProgressoAvaliacao;
        private readonly IRepositorioAvaliacaoPesquisa _repositorioAvaliacaoPesquisa;
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        /// <summary>
        /// The repository that ServicoAvalPesqRespostaConsolidada wraps, held directly here too.
        /// </summary>
        private readonly RepositorioAvalPesqRespostaConsolidada _repositorioAvalPesqRespostaConsolidada;
        /// <summary>
        /// Built from the same two survey repository interfaces that this class holds.
        /// </summary>
        private readonly ServicoInformacoesSurvey _servicoInformacoesSurvey;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoAluno _servicoAluno;

        public ServicoSurvey(
            ServicoAvaliacaoPesquisaResposta servicoAvaliacaoPesquisaResposta,
            ServicoAvaliacaoPesquisa servicoAvaliacaoPesquisa,
            ServicoAvaliacaoPesquisaCategoria servicoAvaliacaoPesquisaCategoria,
            ServicoProgressoAvaliacao servicoProgressoAvaliacao,
            IRepositorioAvaliacaoPesquisa repositorioAvaliacaoPesquisa,
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            RepositorioAvalPesqRespostaConsolidada repositorioAvalPesqRespostaConsolidada,
            ServicoInformacoesSurvey servicoInformacoesSurvey,
            IServicoIdioma servicoIdioma,
            ServicoUsuario servicoUsuario,
            ServicoAluno servicoAluno)
        {
            _servicoAvaliacaoPesquisaResposta = servicoAvaliacaoPesquisaResposta;
            _servicoAvaliacaoPesquisa = servicoAvaliacaoPesquisa;
            _servicoAvaliacaoPesquisaCategoria = servicoAvaliacaoPesquisaCategoria;
            _servicoProgressoAvaliacao = servicoProgressoAvaliacao;
            _repositorioAvaliacaoPesquisa = repositorioAvaliacaoPesquisa;
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _repositorioAvalPesqRespostaConsolidada = repositorioAvalPesqRespostaConsolidada;
            _servicoInformacoesSurvey = servicoInformacoesSurvey;
            _servicoIdioma = servicoIdioma;
            _servicoUsuario = servicoUsuario;
            _servicoAluno = servicoAluno;
        }
    }
}
