/*
 * Collects the forty-seven dependencies of ServicoTrilha, drawn from the core, lms and survey
 * namespaces imported above. They are the unit of work, repositories reached either through
 * interfaces (IRepositorioTrilha, IRepositorioUsuario, IRepositorioCursoOnline and others) or as
 * concrete classes, and a set of application services. Each one is passed to the constructor and
 * kept in a readonly field. The class has no static state, and building an instance runs no logic
 * beyond the assignments.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.aplicacao.Servicos.Solicitacoes;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.aplicacao.Servicos;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// An instance can only be created once every one of its forty-seven collaborators exists.
    /// Several of them, such as ServicoRegistroComunicadoTrilha, take many dependencies of their
    /// own. None is created here, so their lifetimes and sharing are set by whoever builds this
    /// class.
    /// </summary>
    public class ServicoTrilha
    {
        /// <summary>
        /// Whether this IUnidadeDeTrabalho is the same instance used by the repositories and
        /// services below is decided outside this class; nothing here ties them together.
        /// </summary>
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioIdioma _repositorioIdioma;
        /// <summary>
        /// IRepositorioTrilha is typed as an interface, while neighbours such as
        /// RepositorioCompetencia and RepositorioSubTrilha are concrete classes. Only the
        /// interface-typed fields accept any implementation of the interface. The concrete ones
        /// need those exact classes or their subclasses.
        /// </summary>
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly RepositorioCompetencia _repositorioCompetencia;
        private readonly RepositorioSubTrilha _repositorioSubTrilha;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioEmpresa _repositorioEmpresa;
        private readonly RepositorioCargo _repositorioCargo;
        private readonly IRepositorioDepartamento _repositorioDepartamento;
        private readonly RepositorioTrilhaEscola _repositorioTrilhaEscola;
        private readonly RepositorioAreaSistema _repositorioAreaSistema;
        private readonly RepositorioTrilhaIndividual _repositorioTrilhaIndividual;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly RepositorioResponsavelTrilha _repositorioResponsavelTrilha;
        private readonly ServicoGrupoUsuario _servicoGrupoUsuario;
        private readonly RepositorioRelatorioDetalhadoTrilhasUsuario _repositorioRelatorioDetalhadoTrilhasUsuario;
        private readonly RepositorioUsuarioTrilhaDetalhe _repositorioUsuarioTrilhaDetalhe;
        private readonly RepositorioUsuarioStatusConteudosTrilha _repositorioUsuarioStatusConteudosTrilha;
        private readonly RepositorioUsuarioStatusConteudosTrilhaRecrutamento _repositorioUsuarioStatusConteudosTrilhaRecrutamento;
        private readonly RepositorioTrilhaIndividualConteudoUsuario _repositorioTrilhaIndividualConteudoUsuario;
        private readonly RepositorioTrilhaAvaliacaoPesquisa _repositorioTrilhaAvaliacaoPesquisa;
        private readonly ServicoMoedaCustoGanho _servicoMoedaCustoGanho;
        private readonly ServicoLMS _servicoLMS;
        private readonly ServicoCurso _servicoCurso;
        /// <summary>
        /// ServicoTrilhaIndividual, ServicoRegistroComunicadoTrilha, ServicoAuditoriaSistema,
        /// IServicoIdioma and ServicoConfiguracao are also constructor dependencies of
        /// ServicoSubTrilha. A change to how any of them is built affects both services.
        /// </summary>
        private readonly ServicoTrilhaIndividual _servicoTrilhaIndividual;
        private readonly ServicoSolicitacao _servicoSolicitacao;
        private readonly ServicoCursoAcaoHistorico _servicoCursoAcaoHistorico;
        /// <summary>
        /// This service itself needs nine collaborators, including IRepositorioTrilha,
        /// RepositorioTrilhaSubTrilha and RepositorioTrilhaIndividual, which ServicoTrilha also
        /// holds directly.
        /// </summary>
        private readonly ServicoRegistroComunicadoTrilha _servicoRegistroComunicadoTrilha;
        private readonly ServicoComunicadosLMS _servicoComunicadosLMS;
        private readonly ServicoTemplate _servicoTemplate;
        /// <summary>
        /// RepositorioAluno and RepositorioSolicitacao sit beside ServicoAluno and
        /// ServicoSolicitacao, so the class has both repository-level and service-level access to
        /// those areas.
        /// </summary>
        private readonly RepositorioAluno _repositorioAluno;
        private readonly RepositorioSolicitacao _repositorioSolicitacao;
        private readonly RepositorioRelatorioSolicitacoesPendenteTrilhas _repositorioRelatorioSolicitacoesPendenteTrilhas;
        private readonly ServicoAluno _servicoAluno;
        private readonly ServicoUsuariosTrilha _servicoUsuariosTrilha;
        private readonly ServicoUsuarioTrilhaDetalhe _servicoUsuarioTrilhaDetalhe;
        private readonly RepositorioTrilhaIndividualDetalhe _repositorioTrilhaIndividualDetalhe;
        private readonly ServicoAvaliacaoPesquisa _servicoAvaliacaoPesquisa;
        private readonly ServicoPublicoAlvo _servicoPublicoAlvo;
        private readonly RepositorioTrilhaIndividualItem _repositorioTrilhaIndividualItem;
        /// <summary>
        /// The order of the fields has no effect at run time. Keeping fields, parameters and
        /// assignments in the same order makes a missing assignment easy to spot.
        /// </summary>
        private readonly ServicoConfiguracao _servicoConfiguracao;
        private readonly ServicoUsuarioConta _servicoUsuarioConta;
        private readonly ServicoImagem _servicoImagem;

        /// <summary>
        /// Assigns every argument to its field in parameter order, without null checks, so a null
        /// argument stays null. Because the fields are readonly, adding a dependency means adding a
        /// parameter, a field and an assignment here together. Every caller that constructs the
        /// class directly must then pass the new argument. Each parameter has a distinct type, so
        /// an argument in the wrong position fails to compile rather than silently landing in
        /// another field.
        /// </summary>
        public ServicoTrilha(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioIdioma repositorioIdioma,
            IRepositorioTrilha repositorioTrilha,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            RepositorioCompetencia repositorioCompetencia,
            RepositorioSubTrilha repositorioSubTrilha,
            IRepositorioUsuario repositorioUsuario,
            RepositorioEmpresa repositorioEmpresa,
            RepositorioCargo repositorioCargo,
            IRepositorioDepartamento repositorioDepartamento,
            RepositorioTrilhaEscola repositorioTrilhaEscola,
            RepositorioAreaSistema repositorioAreaSistema,
            RepositorioTrilhaIndividual repositorioTrilhaIndividual,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            IRepositorioCursoOnline repositorioCursoOnline,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IServicoIdioma servicoIdioma,
            RepositorioResponsavelTrilha repositorioResponsavelTrilha,
            ServicoGrupoUsuario servicoGrupoUsuario,
            RepositorioRelatorioDetalhadoTrilhasUsuario repositorioRelatorioDetalhadoTrilhasUsuario,
            RepositorioUsuarioTrilhaDetalhe repositorioUsuarioTrilhaDetalhe,
            RepositorioUsuarioStatusConteudosTrilha repositorioUsuarioStatusConteudosTrilha,
            RepositorioUsuarioStatusConteudosTrilhaRecrutamento repositorioUsuarioStatusConteudosTrilhaRecrutamento,
            RepositorioTrilhaIndividualConteudoUsuario repositorioTrilhaIndividualConteudoUsuario,
            RepositorioTrilhaAvaliacaoPesquisa repositorioTrilhaAvaliacaoPesquisa,
            ServicoMoedaCustoGanho servicoMoedaCustoGanho,
            ServicoLMS servicoLMS,
            ServicoCurso servicoCurso,
            ServicoTrilhaIndividual servicoTrilhaIndividual,
            ServicoSolicitacao servicoSolicitacao,
            ServicoCursoAcaoHistorico servicoCursoAcaoHistorico,
            ServicoRegistroComunicadoTrilha servicoRegistroComunicadoTrilha,
            ServicoComunicadosLMS servicoComunicadosLMS,
            ServicoTemplate servicoTemplate,
            RepositorioAluno repositorioAluno,
            RepositorioSolicitacao repositorioSolicitacao,
            RepositorioRelatorioSolicitacoesPendenteTrilhas repositorioRelatorioSolicitacoesPendenteTrilhas,
            ServicoAluno servicoAluno,
            ServicoUsuariosTrilha servicoUsuariosTrilha,
            ServicoUsuarioTrilhaDetalhe servicoUsuarioTrilhaDetalhe,
            RepositorioTrilhaIndividualDetalhe repositorioTrilhaIndividualDetalhe,
            ServicoAvaliacaoPesquisa servicoAvaliacaoPesquisa,
            ServicoPublicoAlvo servicoPublicoAlvo,
            RepositorioTrilhaIndividualItem repositorioTrilhaIndividualItem,
            ServicoConfiguracao servicoConfiguracao,
            ServicoUsuarioConta servicoUsuarioConta,
            ServicoImagem servicoImagem)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioIdioma = repositorioIdioma;
            _repositorioTrilha = repositorioTrilha;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _repositorioCompetencia = repositorioCompetencia;
            _repositorioSubTrilha = repositorioSubTrilha;
            _repositorioUsuario = repositorioUsuario;
            _repositorioEmpresa = repositorioEmpresa;
            _repositorioCargo = repositorioCargo;
            _repositorioDepartamento = repositorioDepartamento;
            _repositorioTrilhaEscola = repositorioTrilhaEscola;
            _repositorioAreaSistema = repositorioAreaSistema;
            _repositorioTrilhaIndividual = repositorioTrilhaIndividual;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioCursoOnline = repositorioCursoOnline;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _servicoIdioma = servicoIdioma;
            _repositorioResponsavelTrilha = repositorioResponsavelTrilha;
            _servicoGrupoUsuario = servicoGrupoUsuario;
            _repositorioRelatorioDetalhadoTrilhasUsuario = repositorioRelatorioDetalhadoTrilhasUsuario;
            _repositorioUsuarioTrilhaDetalhe = repositorioUsuarioTrilhaDetalhe;
            _repositorioUsuarioStatusConteudosTrilha = repositorioUsuarioStatusConteudosTrilha;
            _repositorioUsuarioStatusConteudosTrilhaRecrutamento = repositorioUsuarioStatusConteudosTrilhaRecrutamento;
            _repositorioTrilhaIndividualConteudoUsuario = repositorioTrilhaIndividualConteudoUsuario;
            _repositorioTrilhaAvaliacaoPesquisa = repositorioTrilhaAvaliacaoPesquisa;
            _servicoMoedaCustoGanho = servicoMoedaCustoGanho;
            _servicoLMS = servicoLMS;
            _servicoCurso = servicoCurso;
            _servicoTrilhaIndividual = servicoTrilhaIndividual;
            _servicoSolicitacao = servicoSolicitacao;
            _servicoCursoAcaoHistorico = servicoCursoAcaoHistorico;
            _servicoRegistroComunicadoTrilha = servicoRegistroComunicadoTrilha;
            _servicoComunicadosLMS = servicoComunicadosLMS;
            _servicoTemplate = servicoTemplate;
            _repositorioAluno = repositorioAluno;
            _repositorioSolicitacao = repositorioSolicitacao;
            _repositorioRelatorioSolicitacoesPendenteTrilhas = repositorioRelatorioSolicitacoesPendenteTrilhas;
            _servicoAluno = servicoAluno;
            _servicoUsuariosTrilha = servicoUsuariosTrilha;
            _servicoUsuarioTrilhaDetalhe = servicoUsuarioTrilhaDetalhe;
            _repositorioTrilhaIndividualDetalhe = repositorioTrilhaIndividualDetalhe;
            _servicoAvaliacaoPesquisa = servicoAvaliacaoPesquisa;
            _servicoPublicoAlvo = servicoPublicoAlvo;
            _repositorioTrilhaIndividualItem = repositorioTrilhaIndividualItem;
            _servicoConfiguracao = servicoConfiguracao;
            _servicoUsuarioConta = servicoUsuarioConta;
            _servicoImagem = servicoImagem;
        }
    }
}
