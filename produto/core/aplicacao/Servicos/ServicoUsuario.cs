/*
 * Gathers the user-related collaborators of the application layer. These are repositories for
 * users, companies, positions, departments, access groups and accounts, plus services for images,
 * languages, audit, password and e-mail history and target-audience rules. The constructor
 * receives them all and keeps each in a read-only field, and ObterPorId reads a user by delegating
 * to the user repository. Every field is readonly and set once, so an instance keeps the same
 * collaborators for its whole life. Changing which repository or service it talks to means
 * changing what is passed in.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Integracao;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.infra.Search.Filter;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.Integracao;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoUsuario
    {
        /// <summary>
        /// The only collaborator read by ObterPorId; its result reaches callers as the IUsuario
        /// interface.
        /// </summary>
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoImagem _servicoImagem;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly RepositorioPais _repositorioPais;
        private readonly RepositorioOrgaoResponsavel _repositorioOrgaoResponsavel;
        /// <summary>
        /// In the other services of this namespace, changes added to repositories are committed by
        /// calling Salvar on an object of this kind.
        /// </summary>
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// Like PipelineHandler and most Repositorio fields, this is a concrete class rather than
        /// an interface, so a test must supply an instance of that class itself.
        /// </summary>
        private readonly Criptografia _criptografia;
        private readonly ServicoEmpresa _servicoEmpresa;
        private readonly ServicoPublicoAlvo _servicoPublicoAlvo;
        private readonly ServicoIntegracaoHistorico _servicoIntegracaoHistorico;
        private readonly IRepositorioDepartamento _repositorioDepartamento;
        private readonly RepositorioCargo _repositorioCargo;
        private readonly RepositorioPosicao _repositorioPosicao;
        private readonly RepositorioDashboardComponente _repositorioDashboardComponente;
        private readonly ServicoComunicadoPortal _servicoComunicadoPortal;
        /// <summary>
        /// ServicoAluno and RepositorioUsuarioHierarquiaLMS come from the lms namespaces, so this
        /// class depends on both the core and the lms layers.
        /// </summary>
        private readonly ServicoAluno _servicoAluno;
        private readonly RepositorioNivelMilhasUsuario _repositorioNivelMilhasUsuario;
        private readonly RepositorioGrupoAcesso _repositorioGrupoAcesso;
        private readonly PipelineHandler _pipelineHandler;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly ServicoHistoricoSenha _servicoHistoricoSenha;
        private readonly ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
        private readonly ServicoPosicao _servicoPosicao;
        private readonly ServicoEmpresaUnidade _servicoEmpresaUnidade;
        private readonly RepositorioProcessoDeIntegracao _repositorioProcessoDeIntegracao;
        private readonly RepositorioEmpresa _repositorioEmpresa;
        private readonly RepositorioAuditoriaSistema _repositorioAuditoriaSistema;
        /// <summary>
        /// ServicoRegraDePublicoAlvo itself takes ServicoPublicoAlvo and IRepositorioPublicoAlvo,
        /// and both are also injected here directly. The container must therefore be able to build
        /// each of them for two consumers.
        /// </summary>
        private readonly ServicoRegraDePublicoAlvo _servicoRegraDePublicoAlvo;
        private readonly ServicoDominiosValidos _servicoDominiosValidos;
        private readonly IRepositorioUsuarioAtributoAdicional _repositorioUsuarioAtributoAdicional;
        private readonly RepositorioUsuarioHierarquiaLMS _repositorioUsuarioHierarquiaLMS;
        private readonly ServicoHistoricoEmail _servicoHistoricoEmail;
        private readonly IRepositorioUsuarioConta _repositorioUsuarioConta;
        private readonly RepositorioCentroCusto _repositorioCentroCusto;

        /// <summary>
        /// Thirty-six dependencies. The parameter order matches the field order, which keeps the
        /// assignments below easy to check when one is added or removed.
        /// </summary>
        public ServicoUsuario(
            IRepositorioUsuario repositorioUsuario,
            ServicoImagem servicoImagem,
            IServicoIdioma servicoIdioma,
            RepositorioPais repositorioPais,
            RepositorioOrgaoResponsavel repositorioOrgaoResponsavel,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            Criptografia criptografia,
            ServicoEmpresa servicoEmpresa,
            ServicoPublicoAlvo servicoPublicoAlvo,
            ServicoIntegracaoHistorico servicoIntegracaoHistorico,
            IRepositorioDepartamento repositorioDepartamento,
            RepositorioCargo repositorioCargo,
            RepositorioPosicao repositorioPosicao,
            RepositorioDashboardComponente repositorioDashboardComponente,
            ServicoComunicadoPortal servicoComunicadoPortal,
            ServicoAluno servicoAluno,
            RepositorioNivelMilhasUsuario repositorioNivelMilhasUsuario,
            RepositorioGrupoAcesso repositorioGrupoAcesso,
            PipelineHandler pipelineHandler,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            ServicoHistoricoSenha servicoHistoricoSenha,
            ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema,
            ServicoPosicao servicoPosicao,
            ServicoEmpresaUnidade servicoEmpresaUnidade,
            RepositorioProcessoDeIntegracao repositorioProcessoDeIntegracao,
            RepositorioEmpresa repositorioEmpresa,
            RepositorioAuditoriaSistema repositorioAuditoriaSistema,
            ServicoRegraDePublicoAlvo servicoRegraDePublicoAlvo,
            ServicoDominiosValidos servicoDominiosValidos,
            IRepositorioUsuarioAtributoAdicional repositorioUsuarioAtributoAdicional,
            RepositorioUsuarioHierarquiaLMS repositorioUsuarioHierarquiaLMS,
            ServicoHistoricoEmail servicoHistoricoEmail,
            IRepositorioUsuarioConta repositorioUsuarioConta,
            RepositorioCentroCusto repositorioCentroCusto)
        {
            // Each argument is stored as given, with no null check. A null collaborator is noticed
            // only when a method uses it; for example, ObterPorId throws NullReferenceException if
            // repositorioUsuario was null.
            _repositorioUsuario = repositorioUsuario;
            _servicoImagem = servicoImagem;
            _servicoIdioma = servicoIdioma;
            _repositorioPais = repositorioPais;
            _repositorioOrgaoResponsavel = repositorioOrgaoResponsavel;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _criptografia = criptografia;
            _servicoEmpresa = servicoEmpresa;
            _servicoPublicoAlvo = servicoPublicoAlvo;
            _servicoIntegracaoHistorico = servicoIntegracaoHistorico;
            _repositorioDepartamento = repositorioDepartamento;
            _repositorioCargo = repositorioCargo;
            _repositorioPosicao = repositorioPosicao;
            _repositorioDashboardComponente = repositorioDashboardComponente;
            _servicoComunicadoPortal = servicoComunicadoPortal;
            _servicoAluno = servicoAluno;
            _repositorioNivelMilhasUsuario = repositorioNivelMilhasUsuario;
            _repositorioGrupoAcesso = repositorioGrupoAcesso;
            _pipelineHandler = pipelineHandler;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _servicoHistoricoSenha = servicoHistoricoSenha;
            _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema = servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
            _servicoPosicao = servicoPosicao;
            _servicoEmpresaUnidade = servicoEmpresaUnidade;
            _repositorioProcessoDeIntegracao = repositorioProcessoDeIntegracao;
            _repositorioEmpresa = repositorioEmpresa;
            _repositorioAuditoriaSistema = repositorioAuditoriaSistema;
            _servicoRegraDePublicoAlvo = servicoRegraDePublicoAlvo;
            _servicoDominiosValidos = servicoDominiosValidos;
            _repositorioUsuarioAtributoAdicional = repositorioUsuarioAtributoAdicional;
            _repositorioUsuarioHierarquiaLMS = repositorioUsuarioHierarquiaLMS;
            _servicoHistoricoEmail = servicoHistoricoEmail;
            _repositorioUsuarioConta = repositorioUsuarioConta;
            _repositorioCentroCusto = repositorioCentroCusto;
        }

        /// <summary>
        /// Returns whatever the repository gives for the id, unchanged. No related data is loaded
        /// and no caching or permission check happens here, so callers get exactly the repository's
        /// behaviour, including for unknown ids.
        /// </summary>
        public IUsuario ObterPorId(int id)
        {
            return _repositorioUsuario.ObterPorId(id);
        }
    }
}
