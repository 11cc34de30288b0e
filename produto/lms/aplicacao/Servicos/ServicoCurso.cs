/*
 * Collects twenty-two repositories and services into readonly fields that the constructor sets
 * once and that stay fixed for the life of the instance. Its using directives span the CMS, core,
 * survey and LMS namespaces. ServicoCursoPresencial receives an instance through its own
 * constructor, so building that service also builds this graph.
 */
using br.ixvanor.produto.cms.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos.Solicitacoes;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.aplicacao.Servicos;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoCurso
    {
        private readonly RepositorioResponsavelCurso _repositorioResponsavelCurso;
        /// <summary>
        /// Held as an interface, unlike most collaborators here, which are concrete classes; only
        /// the interface-typed ones can be swapped without changing the classes themselves.
        /// </summary>
        private readonly IServicoUsuarioHierarquiaLMS _servicoUsuarioHierarquiaLMS;
        private readonly ServicoImagemCurso _servicoImagemCurso;
        private readonly ServicoCompetencia _servicoCompetencia;
        private readonly ServicoTag _servicoTag;
        private readonly ServicoGap _servicoGap;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// RepositorioCurso is the same type that ServicoCursoUsuarioPagamento and
        /// ServicoDeCursoBase take directly, so those services reach course data through their own
        /// repositories rather than through this one.
        /// </summary>
        private readonly RepositorioCurso _repositorioCurso;
        private readonly ServicoSurvey _servicoSurvey;
        private readonly ServicoMediaGeral _servicoMediaGeral;
        private readonly ServicoConfiguracao _servicoConfiguracao;
        private readonly ServicoInformacoesCurso _servicoInformacoesCurso;
        private readonly RepositorioComentario _repositorioComentario;
        private readonly RepositorioCursoCursoCategoria _repositorioCursoCursoCategoria;
        private readonly RepositorioAulaPresencial _repositorioAulaPresencial;
        private readonly ServicoPATLevantamentoNecessidade _servicoPATLevantamentoNecessidade;
        /// <summary>
        /// The online and classroom course repositories are the same interfaces that
        /// ServicoComunicadosLMS and ServicoCursoPresencial also take; each service holds its own
        /// reference as it was given.
        /// </summary>
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        /// <summary>
        /// ServicoLMS and ServicoSolicitacao are also injected into ServicoCursoPresencial next to
        /// this class, so that service reaches them both directly and through its ServicoCurso.
        /// </summary>
        private readonly ServicoLMS _servicoLMS;
        private readonly ServicoTrilha _servicoTrilha;
        private readonly ServicoSolicitacao _servicoSolicitacao;

        /// <summary>
        /// Parameters come in the same order as the fields, and each is assigned without a null
        /// check; adding a dependency means adding the parameter, the field and the assignment
        /// together.
        /// </summary>
        public ServicoCurso(
            RepositorioResponsavelCurso repositorioResponsavelCurso,
            IServicoUsuarioHierarquiaLMS servicoUsuarioHierarquiaLMS,
            ServicoImagemCurso servicoImagemCurso,
            ServicoCompetencia servicoCompetencia,
            ServicoTag servicoTag,
            ServicoGap servicoGap,
            IServicoIdioma servicoIdioma,
            IRepositorioUsuario repositorioUsuario,
            RepositorioCurso repositorioCurso,
            ServicoSurvey servicoSurvey,
            ServicoMediaGeral servicoMediaGeral,
            ServicoConfiguracao servicoConfiguracao,
            ServicoInformacoesCurso servicoInformacoesCurso,
            RepositorioComentario repositorioComentario,
            RepositorioCursoCursoCategoria repositorioCursoCursoCategoria,
            RepositorioAulaPresencial repositorioAulaPresencial,
            ServicoPATLevantamentoNecessidade servicoPATLevantamentoNecessidade,
            IRepositorioCursoOnline repositorioCursoOnline,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            ServicoLMS servicoLMS,
            ServicoTrilha servicoTrilha,
            ServicoSolicitacao servicoSolicitacao)
        {
            _repositorioResponsavelCurso = repositorioResponsavelCurso;
            _servicoUsuarioHierarquiaLMS = servicoUsuarioHierarquiaLMS;
            _servicoImagemCurso = servicoImagemCurso;
            _servicoCompetencia = servicoCompetencia;
            _servicoTag = servicoTag;
            _servicoGap = servicoGap;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
            _repositorioCurso = repositorioCurso;
            _servicoSurvey = servicoSurvey;
            _servicoMediaGeral = servicoMediaGeral;
            _servicoConfiguracao = servicoConfiguracao;
            _servicoInformacoesCurso = servicoInformacoesCurso;
            _repositorioComentario = repositorioComentario;
            _repositorioCursoCursoCategoria = repositorioCursoCursoCategoria;
            _repositorioAulaPresencial = repositorioAulaPresencial;
            _servicoPATLevantamentoNecessidade = servicoPATLevantamentoNecessidade;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _servicoLMS = servicoLMS;
            _servicoTrilha = servicoTrilha;
            _servicoSolicitacao = servicoSolicitacao;
        }
    }
}
