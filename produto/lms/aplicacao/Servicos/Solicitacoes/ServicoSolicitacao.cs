/*
 * Brings together sixteen collaborators received through the constructor and kept in readonly
 * fields. They are a unit of work; repositories for requests, in-person course enrolments,
 * in-person courses and their cancellation history, waiting lists, in-person lessons, users and
 * RepositorioCursosPatLevantamento; and user, learner, user-account, course action history, path,
 * language and survey services. Its using directives draw these types from the core, lms and
 * survey layers, so the class depends on all three.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.aplicacao.Servicos;

namespace br.ixvanor.produto.lms.aplicacao.Servicos.Solicitacoes
{
    public class ServicoSolicitacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioSolicitacao _repositorioSolicitacao;
        /// <summary>
        /// IRepositorioMatriculaCursoPresencial, IRepositorioCursoPresencial and
        /// IRepositorioUsuario are interfaces; the remaining repositories are concrete classes,
        /// which must be supplied as exactly those types.
        /// </summary>
        private readonly IRepositorioMatriculaCursoPresencial _repositorioMatriculaCursoPresencial;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoAluno _servicoAluno;
        private readonly ServicoUsuarioConta _servicoUsuarioConta;
        private readonly ServicoCursoAcaoHistorico _servicoCursoAcaoHistorico;
        /// <summary>
        /// Cancellation history for in-person courses is reached through this repository, while
        /// ServicoCursoAcaoHistorico above is a separate service for course action history.
        /// </summary>
        private readonly RepositorioCursoPresencialHistoricoCancelamento _repositorioCursoPresencialHistoricoCancelamento;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioTurmaPresencialListaDeEspera _repositorioTurmaPresencialListaDeEspera;
        /// <summary>
        /// ServicoTrilha and ServicoSurvey are application services held directly, so this class
        /// sits above both the path code of this module and the survey module and is built only
        /// where both are available.
        /// </summary>
        private readonly ServicoTrilha _servicoTrilha;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoSurvey _servicoSurvey;
        private readonly RepositorioAulaPresencial _repositorioAulaPresencial;
        private readonly RepositorioCursosPatLevantamento _repositorioCursosPatLevantamento;

        /// <summary>
        /// Sixteen parameters, none null-checked; each is stored as passed, and any positional
        /// construction, for example in tests, must follow this exact parameter order.
        /// </summary>
        public ServicoSolicitacao(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioSolicitacao repositorioSolicitacao,
            IRepositorioMatriculaCursoPresencial repositorioMatriculaCursoPresencial,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            ServicoUsuario servicoUsuario,
            ServicoAluno servicoAluno,
            ServicoUsuarioConta servicoUsuarioConta,
            ServicoCursoAcaoHistorico servicoCursoAcaoHistorico,
            RepositorioCursoPresencialHistoricoCancelamento repositorioCursoPresencialHistoricoCancelamento,
            IRepositorioUsuario repositorioUsuario,
            RepositorioTurmaPresencialListaDeEspera repositorioTurmaPresencialListaDeEspera,
            ServicoTrilha servicoTrilha,
            IServicoIdioma servicoIdioma,
            ServicoSurvey servicoSurvey,
            RepositorioAulaPresencial repositorioAulaPresencial,
            RepositorioCursosPatLevantamento repositorioCursosPatLevantamento)
        {
            // The assignments are plain field stores with no side effects, so their order carries
            // no meaning.
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioSolicitacao = repositorioSolicitacao;
            _repositorioMatriculaCursoPresencial = repositorioMatriculaCursoPresencial;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _servicoUsuario = servicoUsuario;
            _servicoAluno = servicoAluno;
            _servicoUsuarioConta = servicoUsuarioConta;
            _servicoCursoAcaoHistorico = servicoCursoAcaoHistorico;
            _repositorioCursoPresencialHistoricoCancelamento = repositorioCursoPresencialHistoricoCancelamento;
            _repositorioUsuario = repositorioUsuario;
            _repositorioTurmaPresencialListaDeEspera = repositorioTurmaPresencialListaDeEspera;
            _servicoTrilha = servicoTrilha;
            _servicoIdioma = servicoIdioma;
            _servicoSurvey = servicoSurvey;
            _repositorioAulaPresencial = repositorioAulaPresencial;
            _repositorioCursosPatLevantamento = repositorioCursosPatLevantamento;
        }
    }
}
