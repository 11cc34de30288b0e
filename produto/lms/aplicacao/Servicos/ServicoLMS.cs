/*
 * Gathers the LMS repositories and services behind one object, whose only operation passes a
 * user's learning path details through from the path detail repository. The constructor receives
 * every collaborator and keeps it in a readonly field, so the set of collaborators is fixed for
 * the object's lifetime. ObtenhaTrilhasDoUsuario reads only _repositorioTrilhaDetalhe and adds no
 * logic of its own.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos.Solicitacoes;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.survey.aplicacao.Servicos;
using br.ixvanor.produto.survey.persistencia.Repositorios;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// The constructor takes 58 dependencies by position. Every parameter has a distinct type, so a
    /// call with two arguments swapped fails to compile rather than binding the wrong collaborator.
    /// </summary>
    public class ServicoLMS
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// Fields typed by a concrete persistence class accept only that class or a subclass. Those
        /// typed by an I-prefixed interface, such as the online and in-person course repositories,
        /// accept any implementation.
        /// </summary>
        private readonly RepositorioCurso _repositorioCurso;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;
        private readonly IRepositorioCursoPresencial _repositorioCursoPresencial;
        private readonly RepositorioAtividade _repositorioAtividade;
        private readonly RepositorioAluno _repositorioAluno;
        private readonly RepositorioTutor _repositorioTutor;
        private readonly RepositorioProfessor _repositorioProfessor;
        private readonly RepositorioCategoriaUnica _repositorioCategoriaUnica;
        private readonly RepositorioSolicitacao _repositorioSolicitacao;
        private readonly RepositorioSolicitacaoTreinamento _repositorioSolicitacaoTreinamento;
        private readonly RepositorioSubTrilha _repositorioSubTrilha;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly RepositorioTrilhaAvaliacaoPesquisa _repositorioTrilhaAvaliacaoPesquisa;
        private readonly RepositorioTrilhaIndividual _repositorioTrilhaIndividual;
        private readonly RepositorioTrilhaIndividualDetalhe _repositorioTrilhaIndividualDetalhe;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// The services are held by concrete type, except IServicoIdioma,
        /// IServicoUsuarioHierarquiaLMS and IServicoDespesaTurma, which are interfaces.
        /// </summary>
        private readonly ServicoCurso _servicoCurso;
        private readonly ServicoCursoPresencial _servicoCursoPresencial;
        private readonly ServicoSolicitacao _servicoSolicitacao;
        private readonly ServicoTrilha _servicoTrilha;
        private readonly ServicoTrilhaIndividual _servicoTrilhaIndividual;
        private readonly ServicoImagemCurso _servicoImagemCurso;
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoSubTrilha _servicoSubTrilha;
        private readonly ServicoAluno _servicoAluno;
        private readonly ServicoSurvey _servicoSurvey;
        private readonly ServicoComunicadosLMS _servicoComunicadosLMS;
        private readonly ServicoInformacoesCurso _servicoInformacoesCurso;
        /// <summary>
        /// This repository is the one dependency read by a method of this class:
        /// ObtenhaTrilhasDoUsuario delegates to it.
        /// </summary>
        private readonly RepositorioTrilhaDetalhe _repositorioTrilhaDetalhe;
        private readonly IRepositorioMatriculaCursoPresencial _repositorioMatriculaCursoPresencial;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        /// <summary>
        /// Kept next to the plain int language id that ObtenhaTrilhasDoUsuario receives; that
        /// method passes the id on without consulting this service.
        /// </summary>
        private readonly IServicoIdioma _servicoIdioma;
        private readonly ServicoCursoAcaoHistorico _servicoCursoAcaoHistorico;
        private readonly ServicoUsuarioConta _servicoUsuarioConta;
        private readonly ServicoMoedaCustoGanho _servicoMoedaCustoGanho;
        private readonly IServicoUsuarioHierarquiaLMS _servicoUsuarioHierarquiaLMS;
        private readonly ServicoTemplate _servicoTemplate;
        private readonly ServicoEventoOutlook _servicoEventoOutlook;
        private readonly ServicoInstituicao _servicoInstituicao;
        private readonly RepositorioResponsavelCurso _repositorioResponsavelCurso;
        private readonly ServicoDeCursoBase _servicoDeCursoBase;
        private readonly ServicoDeFornecedor _servicoDeFornecedor;
        private readonly RepositorioCursoAvaliacaoPesquisa _repositorioCursoAvaliacaoPesquisa;
        private readonly IRepositorioRelatorioCursoPresencialUsuarios _repositorioRelatorioCursoPresencialUsuarios;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        private readonly ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
        private readonly ServicoTrilhaUsuario _servicoTrilhaUsuario;
        private readonly RepositorioHistoricoMatriculaPresencial _repositorioHistoricoMatriculaPresencial;
        private readonly RepositorioHistoricoMatriculaOnline _repositorioHistoricoMatriculaOnline;
        private readonly RepositorioCursoCategoriaUnica _repositorioCursoCategoriaUnica;
        private readonly RepositorioCursoOnlineAluno _repositorioCursoOnlineAluno;
        private readonly ServicoTipoTreinamento _servicoTipoTreinamento;
        private readonly ServicoTreinamentoSegurancaTrabalho _servicoTreinamentoSegurancaTrabalho;
        private readonly RepositorioTurmaOnline _repositorioTurmaOnline;
        private readonly RepositorioUsuariosTrilha _repositorioUsuariosTrilha;
        private readonly RepositorioAlunoAgenda _repositorioAlunoAgenda;
        private readonly ServicoAlunoAgenda _servicoAlunoAgenda;

        /// <summary>
        /// Every parameter goes to the field of the same name without a null check, so a null
        /// argument shows up as a NullReferenceException only when some member dereferences that
        /// field.
        /// </summary>
        public ServicoLMS(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioCurso repositorioCurso,
            IRepositorioCursoOnline repositorioCursoOnline,
            IRepositorioCursoPresencial repositorioCursoPresencial,
            RepositorioAtividade repositorioAtividade,
            RepositorioAluno repositorioAluno,
            RepositorioTutor repositorioTutor,
            RepositorioProfessor repositorioProfessor,
            RepositorioCategoriaUnica repositorioCategoriaUnica,
            RepositorioSolicitacao repositorioSolicitacao,
            RepositorioSolicitacaoTreinamento repositorioSolicitacaoTreinamento,
            RepositorioSubTrilha repositorioSubTrilha,
            IRepositorioTrilha repositorioTrilha,
            RepositorioTrilhaAvaliacaoPesquisa repositorioTrilhaAvaliacaoPesquisa,
            RepositorioTrilhaIndividual repositorioTrilhaIndividual,
            RepositorioTrilhaIndividualDetalhe repositorioTrilhaIndividualDetalhe,
            IRepositorioUsuario repositorioUsuario,
            ServicoCurso servicoCurso,
            ServicoCursoPresencial servicoCursoPresencial,
            ServicoSolicitacao servicoSolicitacao,
            ServicoTrilha servicoTrilha,
            ServicoTrilhaIndividual servicoTrilhaIndividual,
            ServicoImagemCurso servicoImagemCurso,
            ServicoUsuario servicoUsuario,
            ServicoSubTrilha servicoSubTrilha,
            ServicoAluno servicoAluno,
            ServicoSurvey servicoSurvey,
            ServicoComunicadosLMS servicoComunicadosLMS,
            ServicoInformacoesCurso servicoInformacoesCurso,
            RepositorioTrilhaDetalhe repositorioTrilhaDetalhe,
            IRepositorioMatriculaCursoPresencial repositorioMatriculaCursoPresencial,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            IServicoIdioma servicoIdioma,
            ServicoCursoAcaoHistorico servicoCursoAcaoHistorico,
            ServicoUsuarioConta servicoUsuarioConta,
            ServicoMoedaCustoGanho servicoMoedaCustoGanho,
            IServicoUsuarioHierarquiaLMS servicoUsuarioHierarquiaLMS,
            ServicoTemplate servicoTemplate,
            ServicoEventoOutlook servicoEventoOutlook,
            ServicoInstituicao servicoInstituicao,
            RepositorioResponsavelCurso repositorioResponsavelCurso,
            ServicoDeCursoBase servicoDeCursoBase,
            ServicoDeFornecedor servicoDeFornecedor,
            RepositorioCursoAvaliacaoPesquisa repositorioCursoAvaliacaoPesquisa,
            IRepositorioRelatorioCursoPresencialUsuarios repositorioRelatorioCursoPresencialUsuarios,
            IServicoDespesaTurma servicoDespesaTurma,
            ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema,
            ServicoTrilhaUsuario servicoTrilhaUsuario,
            RepositorioHistoricoMatriculaPresencial repositorioHistoricoMatriculaPresencial,
            RepositorioHistoricoMatriculaOnline repositorioHistoricoMatriculaOnline,
            RepositorioCursoCategoriaUnica repositorioCursoCategoriaUnica,
            RepositorioCursoOnlineAluno repositorioCursoOnlineAluno,
            ServicoTipoTreinamento servicoTipoTreinamento,
            ServicoTreinamentoSegurancaTrabalho servicoTreinamentoSegurancaTrabalho,
            RepositorioTurmaOnline repositorioTurmaOnline,
            RepositorioUsuariosTrilha repositorioUsuariosTrilha,
            RepositorioAlunoAgenda repositorioAlunoAgenda,
            ServicoAlunoAgenda servicoAlunoAgenda)
        {
            // Assignments follow the parameter order. Since every field is readonly, this is the
            // only place they are set and the collaborators never change afterwards.
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurso = repositorioCurso;
            _repositorioCursoOnline = repositorioCursoOnline;
            _repositorioCursoPresencial = repositorioCursoPresencial;
            _repositorioAtividade = repositorioAtividade;
            _repositorioAluno = repositorioAluno;
            _repositorioTutor = repositorioTutor;
            _repositorioProfessor = repositorioProfessor;
            _repositorioCategoriaUnica = repositorioCategoriaUnica;
            _repositorioSolicitacao = repositorioSolicitacao;
            _repositorioSolicitacaoTreinamento = repositorioSolicitacaoTreinamento;
            _repositorioSubTrilha = repositorioSubTrilha;
            _repositorioTrilha = repositorioTrilha;
            _repositorioTrilhaAvaliacaoPesquisa = repositorioTrilhaAvaliacaoPesquisa;
            _repositorioTrilhaIndividual = repositorioTrilhaIndividual;
            _repositorioTrilhaIndividualDetalhe = repositorioTrilhaIndividualDetalhe;
            _repositorioUsuario = repositorioUsuario;
            _servicoCurso = servicoCurso;
            _servicoCursoPresencial = servicoCursoPresencial;
            _servicoSolicitacao = servicoSolicitacao;
            _servicoTrilha = servicoTrilha;
            _servicoTrilhaIndividual = servicoTrilhaIndividual;
            _servicoImagemCurso = servicoImagemCurso;
            _servicoUsuario = servicoUsuario;
            _servicoSubTrilha = servicoSubTrilha;
            _servicoAluno = servicoAluno;
            _servicoSurvey = servicoSurvey;
            _servicoComunicadosLMS = servicoComunicadosLMS;
            _servicoInformacoesCurso = servicoInformacoesCurso;
            _repositorioTrilhaDetalhe = repositorioTrilhaDetalhe;
            _repositorioMatriculaCursoPresencial = repositorioMatriculaCursoPresencial;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _servicoIdioma = servicoIdioma;
            _servicoCursoAcaoHistorico = servicoCursoAcaoHistorico;
            _servicoUsuarioConta = servicoUsuarioConta;
            _servicoMoedaCustoGanho = servicoMoedaCustoGanho;
            _servicoUsuarioHierarquiaLMS = servicoUsuarioHierarquiaLMS;
            _servicoTemplate = servicoTemplate;
            _servicoEventoOutlook = servicoEventoOutlook;
            _servicoInstituicao = servicoInstituicao;
            _repositorioResponsavelCurso = repositorioResponsavelCurso;
            _servicoDeCursoBase = servicoDeCursoBase;
            _servicoDeFornecedor = servicoDeFornecedor;
            _repositorioCursoAvaliacaoPesquisa = repositorioCursoAvaliacaoPesquisa;
            _repositorioRelatorioCursoPresencialUsuarios = repositorioRelatorioCursoPresencialUsuarios;
            _servicoDespesaTurma = servicoDespesaTurma;
            _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema = servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
            _servicoTrilhaUsuario = servicoTrilhaUsuario;
            _repositorioHistoricoMatriculaPresencial = repositorioHistoricoMatriculaPresencial;
            _repositorioHistoricoMatriculaOnline = repositorioHistoricoMatriculaOnline;
            _repositorioCursoCategoriaUnica = repositorioCursoCategoriaUnica;
            _repositorioCursoOnlineAluno = repositorioCursoOnlineAluno;
            _servicoTipoTreinamento = servicoTipoTreinamento;
            _servicoTreinamentoSegurancaTrabalho = servicoTreinamentoSegurancaTrabalho;
            _repositorioTurmaOnline = repositorioTurmaOnline;
            _repositorioUsuariosTrilha = repositorioUsuariosTrilha;
            _repositorioAlunoAgenda = repositorioAlunoAgenda;
            _servicoAlunoAgenda = servicoAlunoAgenda;
        }

        /// <summary>
        /// Passes idUsuario and idIdioma unchanged to the path detail repository and returns its
        /// list as it comes. No ordering, filtering or check that the user or language exists
        /// happens here, so an unknown id yields whatever the repository returns for it.
        /// </summary>
        public List<TrilhaDetalheProgressoDTO> ObtenhaTrilhasDoUsuario(int idUsuario, int idIdioma)
        {
            return _repositorioTrilhaDetalhe.ObterTrilhasDoUsuario(idUsuario, idIdioma);
        }
    }
}
