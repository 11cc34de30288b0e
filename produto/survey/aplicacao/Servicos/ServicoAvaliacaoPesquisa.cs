/*
 * Gathers the collaborators of a survey application service. The constructor takes twenty-five
 * dependencies and keeps each in a read-only field; the class holds no other state. Several of
 * these dependencies are services from the same folder, so building this one first builds
 * ServicoAvaliacaoPesquisaCategoria, ServicoQuestaoQuesito, ServicoTurmaAvaliacaoPesquisaResposta,
 * ServicoAvalPesqRespostaConsolidada and ServicoImagemAvaliacao. This service is in turn a
 * constructor argument of ServicoAvaliacaoPesquisaResposta and ServicoSurvey. Because all of these
 * are plain constructor dependencies, none of the services it needs may take
 * ServicoAvaliacaoPesquisa or ServicoSurvey back as a parameter; if one did, construction would
 * loop.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.infra.Search.Filter;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.survey.dominio.Repositorios;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoAvaliacaoPesquisa
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// This service is built from the unit of work, two category repositories, the audit
        /// service and the language service. This class also holds three of those directly: the
        /// unit of work, the audit service and the language service.
        /// </summary>
        private readonly ServicoAvaliacaoPesquisaCategoria _servicoAvaliacaoPesquisaCategoria;
        private readonly IServicoIdioma _servicoIdioma;
        /// <summary>
        /// Filled by whatever implements the interface. RepositorioAvaliacaoPesquisa is one such
        /// implementation, and it holds only a unit of work.
        /// </summary>
        private readonly IRepositorioAvaliacaoPesquisa _repositorioAvaliacaoPesquisa;
        private readonly RepositorioQuestao _repositorioQuestao;
        private readonly ServicoUsuario _servicoUsuario;
        /// <summary>
        /// RepositorioAvaliacaoPesquisaResposta implements this interface; it groups the non-null
        /// survey grades by in-person class id.
        /// </summary>
        private readonly IRepositorioAvaliacaoPesquisaResposta _repositorioAvaliacaoPesquisaResposta;
        private readonly RepositorioPessoa _repositorioPessoa;
        private readonly ServicoQuestaoQuesito _servicoQuestaoQuesito;
        /// <summary>
        /// This class holds a RepositorioQuestaoQuesito directly and also reaches one through
        /// _servicoQuestaoQuesito, which is built on a repository of this type.
        /// </summary>
        private readonly RepositorioQuestaoQuesito _repositorioQuestaoQuesito;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioCompetencia _repositorioCompetencia;
        private readonly RepositorioQuestaoEscala _repositorioQuestaoEscala;
        private readonly RepositorioCargoCompetenciaNivel _repositorioCargoCompetenciaNivel;
        private readonly PipelineHandler _pipelineHandler;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly ServicoMoedaCustoGanho _servicoMoedaCustoGanho;
        /// <summary>
        /// This service is built on repositories of class responses, learners and course surveys.
        /// The same course-survey repository type is also held directly here, in
        /// _repositorioCursoAvaliacaoPesquisa.
        /// </summary>
        private readonly ServicoTurmaAvaliacaoPesquisaResposta _servicoTurmaAvaliacaoPesquisaResposta;
        /// <summary>
        /// Wraps a RepositorioAvalPesqRespostaConsolidada, a repository type that ServicoSurvey
        /// also takes directly.
        /// </summary>
        private readonly ServicoAvalPesqRespostaConsolidada _servicoAvalPesqRespostaConsolidada;
        private readonly RepositorioCursoAvaliacaoPesquisa _repositorioCursoAvaliacaoPesquisa;
        private readonly ServicoSubTrilha _servicoSubTrilha;
        private readonly Criptografia _criptografia;
        /// <summary>
        /// Wraps a ServicoImagem and has no other dependency.
        /// </summary>
        private readonly ServicoImagemAvaliacao _servicoImagemAvaliacao;
        private readonly IServicoAzureBlob _servicoAzureBlob;
        private readonly ServicoUploadArquivo _servicoUploadArquivo;

        public ServicoAvaliacaoPesquisa(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            ServicoAvaliacaoPesquisaCategoria servicoAvaliacaoPesquisaCategoria,
            IServicoIdioma servicoIdioma,
            IRepositorioAvaliacaoPesquisa repositorioAvaliacaoPesquisa,
            RepositorioQuestao repositorioQuestao,
            ServicoUsuario servicoUsuario,
            IRepositorioAvaliacaoPesquisaResposta repositorioAvaliacaoPesquisaResposta,
            RepositorioPessoa repositorioPessoa,
            ServicoQuestaoQuesito servicoQuestaoQuesito,
            RepositorioQuestaoQuesito repositorioQuestaoQuesito,
            IRepositorioUsuario repositorioUsuario,
            RepositorioCompetencia repositorioCompetencia,
            RepositorioQuestaoEscala repositorioQuestaoEscala,
            RepositorioCargoCompetenciaNivel repositorioCargoCompetenciaNivel,
            PipelineHandler pipelineHandler,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            ServicoMoedaCustoGanho servicoMoedaCustoGanho,
            ServicoTurmaAvaliacaoPesquisaResposta servicoTurmaAvaliacaoPesquisaResposta,
            ServicoAvalPesqRespostaConsolidada servicoAvalPesqRespostaConsolidada,
            RepositorioCursoAvaliacaoPesquisa repositorioCursoAvaliacaoPesquisa,
            ServicoSubTrilha servicoSubTrilha,
            Criptografia criptografia,
            ServicoImagemAvaliacao servicoImagemAvaliacao,
            IServicoAzureBlob servicoAzureBlob,
            ServicoUploadArquivo servicoUploadArquivo)
        {
            // The constructor only assigns its arguments, in parameter order; no argument is
            // checked for null.
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoAvaliacaoPesquisaCategoria = servicoAvaliacaoPesquisaCategoria;
            _servicoIdioma = servicoIdioma;
            _repositorioAvaliacaoPesquisa = repositorioAvaliacaoPesquisa;
            _repositorioQuestao = repositorioQuestao;
            _servicoUsuario = servicoUsuario;
            _repositorioAvaliacaoPesquisaResposta = repositorioAvaliacaoPesquisaResposta;
            _repositorioPessoa = repositorioPessoa;
            _servicoQuestaoQuesito = servicoQuestaoQuesito;
            _repositorioQuestaoQuesito = repositorioQuestaoQuesito;
            _repositorioUsuario = repositorioUsuario;
            _repositorioCompetencia = repositorioCompetencia;
            _repositorioQuestaoEscala = repositorioQuestaoEscala;
            _repositorioCargoCompetenciaNivel = repositorioCargoCompetenciaNivel;
            _pipelineHandler = pipelineHandler;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _servicoMoedaCustoGanho = servicoMoedaCustoGanho;
            _servicoTurmaAvaliacaoPesquisaResposta = servicoTurmaAvaliacaoPesquisaResposta;
            _servicoAvalPesqRespostaConsolidada = servicoAvalPesqRespostaConsolidada;
            _repositorioCursoAvaliacaoPesquisa = repositorioCursoAvaliacaoPesquisa;
            _servicoSubTrilha = servicoSubTrilha;
            _criptografia = criptografia;
            _servicoImagemAvaliacao = servicoImagemAvaliacao;
            _servicoAzureBlob = servicoAzureBlob;
            _servicoUploadArquivo = servicoUploadArquivo;
        }
    }
}
