/*
 * Gathers fifty-one repositories and services for classroom courses into readonly fields that its
 * constructor sets once. It answers one query, ObterDataDaAgenda, by reading a session's date from
 * RepositorioAgenda. Several collaborators are defined beside it: ServicoCurso,
 * ServicoComunicadosLMS, ServicoCursoAcaoHistorico, ServicoExportacaoExcel, ServicoDeCursoBase,
 * ServicoDeFornecedor and ServicoAlunoAgenda. Constructing it therefore builds their dependency
 * graphs as well. Some types reach it twice, both directly and through those services, such as
 * RepositorioAlunoAgenda, ServicoGap and ServicoLMS. No constructor parameter is optional.
 */
using System;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos.Integracao;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.aplicacao.Servicos.Solicitacoes;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoCursoPresencial
    {
        /// <summary>
        /// Typed as the IUnidadeDeTrabalho interface from the core persistence namespace, so
        /// whoever constructs this service chooses the concrete unit of work.
        /// </summary>
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly RepositorioAluno _repositorioAluno;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioProfessor _repositorioProfessor;
        private readonly RepositorioTutor _repositorioTutor;
        private readonly RepositorioCategoriaUnica _repositorioCategoriaUnica;
        private readonly RepositorioGap _repositorioGap;
        /// <summary>
        /// ServicoGap is taken here next to RepositorioGap, and ServicoCurso holds a ServicoGap of
        /// its own, so gap data can be reached three ways from this class.
        /// </summary>
        private readonly ServicoGap _servicoGap;
        private readonly RepositorioCursoOrigem _repositorioCursoOrigem;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly RepositorioResponsavelCurso _repositorioResponsavelCurso;
        private readonly RepositorioSolicitacao _repositorioSolicitacao;
        private readonly RepositorioCursoOnlineAluno _repositorioCursoOnlineAluno;
        /// <summary>
        /// Taken as an interface; the plan-report exporter in this folder uses the same interface
        /// to fetch texts by name and culture.
        /// </summary>
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly RepositorioCursoAvaliacaoResposta _repositorioCursoAvaliacaoResposta;
        /// <summary>
        /// The student-session repository is reachable both through this field and through
        /// _servicoAlunoAgenda, which wraps the same repository type.
        /// </summary>
        private readonly RepositorioAlunoAgenda _repositorioAlunoAgenda;
        /// <summary>
        /// Backs ObterDataDaAgenda, the one method of this class.
        /// </summary>
        private readonly RepositorioAgenda _repositorioAgenda;
        /// <summary>
        /// The import-history repository, _repositorioImportacaoUsuarioLog and
        /// _repositorioImportacaoUsuarioCurso sit next to _servicoImportarPresencasCursoPresencial,
        /// which is taken as an interface.
        /// </summary>
        private readonly RepositorioHistoricoImportacaoCurso _repositorioHistoricoImportacaoCurso;
        private readonly RepositorioTurmaPresencial _repositorioTurmaPresencial;
        private readonly IServicoIdioma _servicoIdioma;
        /// <summary>
        /// ServicoCurso brings its own twenty-two dependencies, including the
        /// IRepositorioCursoPresencial and IRepositorioCursoOnline types that this class also holds
        /// directly.
        /// </summary>
        private readonly ServicoCurso _servicoCurso;
        private readonly ServicoInstituicao _servicoInstituicao;
        /// <summary>
        /// ServicoExportacaoExcel holds RepositorioAluno and IRepositorioUsuario, the same types
        /// this class keeps in _repositorioAluno and _repositorioUsuario.
        /// </summary>
        private readonly ServicoExportacaoExcel _servicoExportacaoExcel;
        private readonly ServicoTemplate _servicoTemplate;
        /// <summary>
        /// ServicoComunicadosLMS again holds IRepositorioCursoPresencial, RepositorioAluno and
        /// IRepositorioUsuario, three types this class also takes directly.
        /// </summary>
        private readonly ServicoComunicadosLMS _servicoComunicadosLMS;
        private readonly ServicoSubTrilha _servicoSubTrilha;
        /// <summary>
        /// ServicoCursoAcaoHistorico carries ServicoCursoUsuarioPagamento, ServicoUsuarioConta,
        /// ServicoAluno and RepositorioLancamentoHistorico with it.
        /// </summary>
        private readonly ServicoCursoAcaoHistorico _servicoCursoAcaoHistorico;
        private readonly ServicoGrupoUsuario _servicoGrupoUsuario;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        /// <summary>
        /// ServicoLMS is also held by ServicoCurso, so it is reachable here both directly and
        /// through _servicoCurso.
        /// </summary>
        private readonly ServicoLMS _servicoLMS;
        private readonly RepositorioPessoaExterna _repositorioPessoaExterna;
        private readonly RepositorioImportacaoUsuarioLog _repositorioImportacaoUsuarioLog;
        /// <summary>
        /// Held as the IRepositorioMatriculaCursoPresencial interface, while
        /// RepositorioMatriculaAulaPresencial below is a concrete class.
        /// </summary>
        private readonly IRepositorioMatriculaCursoPresencial _repositorioMatriculaCursoPresencial;
        private readonly RepositorioGrupoAcesso _repositorioGrupoAcesso;
        private readonly ServicoMoedaCustoGanho _servicoMoedaCustoGanho;
        /// <summary>
        /// ServicoSolicitacao, from the Solicitacoes namespace, is likewise held by ServicoCurso as
        /// well as here.
        /// </summary>
        private readonly ServicoSolicitacao _servicoSolicitacao;
        private readonly ServicoHistoricoConfiguracaoCertificadoCurso _servicoHistoricoConfiguracaoCertificadoCurso;
        private readonly RepositorioImportacaoUsuarioCurso _repositorioImportacaoUsuarioCurso;
        private readonly IServicoImportarPresencasCursoPresencial _servicoImportarPresencasCursoPresencial;
        /// <summary>
        /// ServicoDeFornecedor, the next field, already holds a ServicoDeCursoBase received through
        /// its own constructor, so this class keeps a second reference; whether the two are one
        /// instance depends on how they are constructed.
        /// </summary>
        private readonly ServicoDeCursoBase _servicoDeCursoBase;
        private readonly ServicoDeFornecedor _servicoDeFornecedor;
        private readonly ServicoTipoTreinamento _servicoTipoTreinamento;
        private readonly ServicoTreinamentoSegurancaTrabalho _servicoTreinamentoSegurancaTrabalho;
        private readonly RepositorioCursoIndicadoPara _repositorioCursoIndicadoPara;
        /// <summary>
        /// The only collaborator from the core Integracao namespace.
        /// </summary>
        private readonly ServicoIntegracaoW3AcervoPDI _servicoIntegracaoW3AcervoPDI;
        private readonly ServicoPublicoAlvo _servicoPublicoAlvo;
        /// <summary>
        /// Its EstaNaAgenda, Inserir and RegistrarPresenca calls go straight to the repository, so
        /// choosing it over _repositorioAlunoAgenda adds no checks.
        /// </summary>
        private readonly ServicoAlunoAgenda _servicoAlunoAgenda;
        private readonly RepositorioAulaPresencial _repositorioAulaPresencial;
        private readonly RepositorioMatriculaAulaPresencial _repositorioMatriculaAulaPresencial;
        private readonly IServicoTarefasInformacao _servicoTarefasInformacao;

        /// <summary>
        /// Whoever constructs this must supply all fifty-one arguments in this order; each is
        /// stored as given with no null check, so a null collaborator stays null in its field.
        /// </summary>
        public ServicoCursoPresencial(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            RepositorioAluno repositorioAluno,
            IRepositorioUsuario repositorioUsuario,
            RepositorioProfessor repositorioProfessor,
            RepositorioTutor repositorioTutor,
            RepositorioCategoriaUnica repositorioCategoriaUnica,
            RepositorioGap repositorioGap,
            ServicoGap servicoGap,
            RepositorioCursoOrigem repositorioCursoOrigem,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            RepositorioResponsavelCurso repositorioResponsavelCurso,
            RepositorioSolicitacao repositorioSolicitacao,
            RepositorioCursoOnlineAluno repositorioCursoOnlineAluno,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            RepositorioCursoAvaliacaoResposta repositorioCursoAvaliacaoResposta,
            RepositorioAlunoAgenda repositorioAlunoAgenda,
            RepositorioAgenda repositorioAgenda,
            RepositorioHistoricoImportacaoCurso repositorioHistoricoImportacaoCurso,
            RepositorioTurmaPresencial repositorioTurmaPresencial,
            IServicoIdioma servicoIdioma,
            ServicoCurso servicoCurso,
            ServicoInstituicao servicoInstituicao,
            ServicoExportacaoExcel servicoExportacaoExcel,
            ServicoTemplate servicoTemplate,
            ServicoComunicadosLMS servicoComunicadosLMS,
            ServicoSubTrilha servicoSubTrilha,
            ServicoCursoAcaoHistorico servicoCursoAcaoHistorico,
            ServicoGrupoUsuario servicoGrupoUsuario,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            ServicoLMS servicoLMS,
            RepositorioPessoaExterna repositorioPessoaExterna,
            RepositorioImportacaoUsuarioLog repositorioImportacaoUsuarioLog,
            IRepositorioMatriculaCursoPresencial repositorioMatriculaCursoPresencial,
            RepositorioGrupoAcesso repositorioGrupoAcesso,
            ServicoMoedaCustoGanho servicoMoedaCustoGanho,
            ServicoSolicitacao servicoSolicitacao,
            ServicoHistoricoConfiguracaoCertificadoCurso servicoHistoricoConfiguracaoCertificadoCurso,
            RepositorioImportacaoUsuarioCurso repositorioImportacaoUsuarioCurso,
            IServicoImportarPresencasCursoPresencial servicoImportarPresencasCursoPresencial,
            ServicoDeCursoBase servicoDeCursoBase,
            ServicoDeFornecedor servicoDeFornecedor,
            ServicoTipoTreinamento servicoTipoTreinamento,
            ServicoTreinamentoSegurancaTrabalho servicoTreinamentoSegurancaTrabalho,
            RepositorioCursoIndicadoPara repositorioCursoIndicadoPara,
            ServicoIntegracaoW3AcervoPDI servicoIntegracaoW3AcervoPDI,
            ServicoPublicoAlvo servicoPublicoAlvo,
            ServicoAlunoAgenda servicoAlunoAgenda,
            RepositorioAulaPresencial repositorioAulaPresencial,
            RepositorioMatriculaAulaPresencial repositorioMatriculaAulaPresencial,
            IServicoTarefasInformacao servicoTarefasInformacao)
        {
            // Assignments follow the parameter order exactly; a new dependency needs a parameter,
            // a field and an assignment kept in step.
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioAluno = repositorioAluno;
            _repositorioUsuario = repositorioUsuario;
            _repositorioProfessor = repositorioProfessor;
            _repositorioTutor = repositorioTutor;
            _repositorioCategoriaUnica = repositorioCategoriaUnica;
            _repositorioGap = repositorioGap;
            _servicoGap = servicoGap;
            _repositorioCursoOrigem = repositorioCursoOrigem;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _repositorioResponsavelCurso = repositorioResponsavelCurso;
            _repositorioSolicitacao = repositorioSolicitacao;
            _repositorioCursoOnlineAluno = repositorioCursoOnlineAluno;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _repositorioCursoAvaliacaoResposta = repositorioCursoAvaliacaoResposta;
            _repositorioAlunoAgenda = repositorioAlunoAgenda;
            _repositorioAgenda = repositorioAgenda;
            _repositorioHistoricoImportacaoCurso = repositorioHistoricoImportacaoCurso;
            _repositorioTurmaPresencial = repositorioTurmaPresencial;
            _servicoIdioma = servicoIdioma;
            _servicoCurso = servicoCurso;
            _servicoInstituicao = servicoInstituicao;
            _servicoExportacaoExcel = servicoExportacaoExcel;
            _servicoTemplate = servicoTemplate;
            _servicoComunicadosLMS = servicoComunicadosLMS;
            _servicoSubTrilha = servicoSubTrilha;
            _servicoCursoAcaoHistorico = servicoCursoAcaoHistorico;
            _servicoGrupoUsuario = servicoGrupoUsuario;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _servicoLMS = servicoLMS;
            _repositorioPessoaExterna = repositorioPessoaExterna;
            _repositorioImportacaoUsuarioLog = repositorioImportacaoUsuarioLog;
            _repositorioMatriculaCursoPresencial = repositorioMatriculaCursoPresencial;
            _repositorioGrupoAcesso = repositorioGrupoAcesso;
            _servicoMoedaCustoGanho = servicoMoedaCustoGanho;
            _servicoSolicitacao = servicoSolicitacao;
            _servicoHistoricoConfiguracaoCertificadoCurso = servicoHistoricoConfiguracaoCertificadoCurso;
            _repositorioImportacaoUsuarioCurso = repositorioImportacaoUsuarioCurso;
            _servicoImportarPresencasCursoPresencial = servicoImportarPresencasCursoPresencial;
            _servicoDeCursoBase = servicoDeCursoBase;
            _servicoDeFornecedor = servicoDeFornecedor;
            _servicoTipoTreinamento = servicoTipoTreinamento;
            _servicoTreinamentoSegurancaTrabalho = servicoTreinamentoSegurancaTrabalho;
            _repositorioCursoIndicadoPara = repositorioCursoIndicadoPara;
            _servicoIntegracaoW3AcervoPDI = servicoIntegracaoW3AcervoPDI;
            _servicoPublicoAlvo = servicoPublicoAlvo;
            _servicoAlunoAgenda = servicoAlunoAgenda;
            _repositorioAulaPresencial = repositorioAulaPresencial;
            _repositorioMatriculaAulaPresencial = repositorioMatriculaAulaPresencial;
            _servicoTarefasInformacao = servicoTarefasInformacao;
        }

        /// <summary>
        /// The date of the session, or null when there is no such session.
        /// </summary>
        public DateTime? ObterDataDaAgenda(int idAgenda)
        {
            // Reads from the repository on every call, since this class caches nothing; the
            // session id is passed through unchecked, so zero or a negative id is left to the
            // repository.
            return _repositorioAgenda.ObterData(idAgenda);
        }
    }
}
