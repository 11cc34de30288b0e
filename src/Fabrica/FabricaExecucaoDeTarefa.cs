/*
 * Assembles by hand, with plain constructor calls and no container, the repositories, services,
 * import processors and report exporters that one background task needs, then returns an
 * IExecucaoDeTarefas for it. Each ObterInstancia call opens one UnidadeDeTrabalhoConsole and
 * passes it to every repository and to many services, so they all share one unit of work, which
 * the factory keeps in a field. Every object is a local, so each line can use only what earlier
 * lines created, and the order of the lines follows the dependency chain. Progress markers are
 * logged under the task id as sections are built, and one stored setting picks which
 * presencial-course exporter goes into the report runner. The expected order is: construct with
 * the task id, call ObterInstancia once, run the returned runner, then dispose the factory.
 */
using System;
using br.ixvanor.produto.cms.aplicacao.Servicos;
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos.Importacao;
using br.ixvanor.produto.core.aplicacao.Servicos.Integracao;
using br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes;
using br.ixvanor.produto.core.aplicacao.Servicos.TrilhaMandatoria;
using br.ixvanor.produto.core.aplicacao.Utilitarios.Importacao;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Criptografia;
using br.ixvanor.produto.core.infra.Search.Filter;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.persistencia.Repositorios.Config;
using br.ixvanor.produto.core.persistencia.Repositorios.Integracao;
using br.ixvanor.produto.core.persistencia.Repositorios.Personalizacoes;
using br.ixvanor.produto.core.persistencia.Repositorios.Premios;
using br.ixvanor.produto.geradorderelatorios.Helpers;
using br.ixvanor.produto.geradorderelatorios.Repositorios;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using br.ixvanor.produto.geradorderelatorios.Tarefas;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.lms.dominio.Servicos;
using br.ixvanor.produto.lms.dominio.Servicos.Implementados;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using br.ixvanor.produto.portifolio.aplicacao.Servicos;
using br.ixvanor.produto.portifolio.persistencia.Repositorios;
using br.ixvanor.produto.survey.aplicacao.Servicos;
using br.ixvanor.produto.survey.dominio.Servicos;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.geradorderelatorios.Fabrica
{
    /// <summary>
    /// Builds, for one queued task, the whole object graph the worker needs and hands back either
    /// the import runner or the report runner. The task id is kept only to tag every log line
    /// written while the graph is assembled. Disposing the factory, once the runner has run, closes
    /// the unit of work the graph shares.
    /// </summary>
    public class FabricaExecucaoDeTarefa : IDisposable
    {
        /// <summary>
        /// Readonly and set only in the constructor, so every marker one factory writes carries the
        /// same task id, even if ObterInstancia were called more than once.
        /// </summary>
        private readonly int idTarefaEmExecucao;
        /// <summary>
        /// Not readonly because it is assigned in ObterInstancia rather than in the constructor. It
        /// stays null until then, which is why Dispose uses a null-conditional call. The field is
        /// read only in Dispose, where it lets the factory close the unit of work after the runner
        /// is done with the objects built on it.
        /// </summary>
        private UnidadeDeTrabalhoConsole unidadeDeTrabalho;

        /// <summary>
        /// Opens nothing. No unit of work exists until ObterInstancia runs, so a factory that is
        /// constructed and then disposed without that call has nothing to close.
        /// </summary>
        public FabricaExecucaoDeTarefa(int idTarefaEmExecucao)
        {
            this.idTarefaEmExecucao = idTarefaEmExecucao;
        }

        /// <summary>
        /// Every store and service below is built on the single unidadeDeTrabalho opened here, so
        /// they all share one session. It stays open for the returned runner until the factory is
        /// disposed. The full graph is built whatever tipoDaTarefa is. Only the branch at the end
        /// depends on it.
        /// </summary>
        public IExecucaoDeTarefas ObterInstancia(Enumeradores.TipoDaTarefa tipoDaTarefa)
        {
            // The chained assignment stores the new unit of work both in the field, for Dispose,
            // and in a local that the constructors below receive. Each call opens a fresh one and
            // overwrites the field, so Dispose reaches only the unit of work from the latest call.
            // Calling ObterInstancia once per factory keeps every unit of work paired with a
            // Dispose.
            var unidadeDeTrabalho = this.unidadeDeTrabalho = new UnidadeDeTrabalhoConsole();
            {   
                // Markers 3, 4 and 5 bracket the whole assembly, and an unnumbered marker is
                // written before most sections. If a constructor throws, the last marker stored
                // for this task id shows how far assembly got.
                LogAplicacao.ArmazenarLog("3-Injeção de Dependência iniciada", this.idTarefaEmExecucao);
                // RepositorioConfiguracoesProdutos, held as repositorioConfig, is a different type
                // from the RepositorioConfiguracao created further down as
                // repositorioConfiguracao. The presencial exporter switch reads the latter.
                // repositorioUsuario, ServicoDadosSensiveis, ServicoUsuario and several exporters
                // take the former.
                var repositorioConfig = new RepositorioConfiguracoesProdutos(unidadeDeTrabalho);
                var repositorioIdioma = new RepositorioIdioma(unidadeDeTrabalho);
                // Built right after its repository because the report stores on the next lines
                // take servicoIdioma as a constructor argument. Since these are locals,
                // construction order has to match dependency order, and moving a line above
                // something it needs would not compile.
                var servicoIdioma = new ServicoIdioma(repositorioIdioma, unidadeDeTrabalho);
                var repositorioGlobalizationResources = new RepositorioGlobalizationResources(unidadeDeTrabalho);
                var repositorioRelatorioCursoOnlineSimplificado = new RepositorioRelatorioCursoOnlineSimplificado(unidadeDeTrabalho, repositorioGlobalizationResources, servicoIdioma);

                // repositorioUsuario depends on the product configuration store and is passed to a
                // large share of what follows, including exporters, ServicoUsuario and many
                // stores, so it has to sit near the top.
                var repositorioUsuario = new RepositorioUsuario(unidadeDeTrabalho, repositorioConfig);
                var repositorioDepartamento = new RepositorioDepartamento(unidadeDeTrabalho);
                var repositorioDepartamentoNiveisConcatenados = new RepositorioDepartamentoNiveisConcatenados(unidadeDeTrabalho);
                var repositorioUsuarioConta = new RepositorioUsuarioConta(unidadeDeTrabalho);
                var repositorioUsuariosLideres = new RepositorioUsuariosLideres(unidadeDeTrabalho);
                var repositorioPublicoAlvo = new RepositorioPublicoAlvo(unidadeDeTrabalho);

                // The presencial report stores for courses and users and the enrolment store go to
                // both presencial exporters, whichever one the setting picks. The users store and
                // the enrolment store also reach ServicoLMS, and the enrolment store also reaches
                // ServicoAluno, ServicoSolicitacao and ServicoCursoPresencial.
                var repositorioRelatorioCursoPresencialCursos = new RepositorioRelatorioCursoPresencialCursos(unidadeDeTrabalho);
                var repositorioRelatorioCursoPresencialUsuarios = new RepositorioRelatorioCursoPresencialUsuarios(unidadeDeTrabalho);
                var repositorioMatriculaCursoPresencial = new RepositorioMatriculaCursoPresencial(unidadeDeTrabalho);
                var repositorioUsuarioHierarquiaLms = new RepositorioUsuarioHierarquiaLMS(unidadeDeTrabalho);
                var repositorioRelatorioCursoOnlineCursos = new RepositorioRelatorioCursoOnlineCursos(unidadeDeTrabalho);
                var repositorioRelatorioCursoOnlineUsuarios = new RepositorioRelatorioCursoOnlineUsuarios(unidadeDeTrabalho);
                // The course stores form a chain. RepositorioCurso needs repositorioUsuario, and
                // both the online store on the next line and the presencial store built a few
                // lines down take repositorioCurso.
                var repositorioCurso = new RepositorioCurso(unidadeDeTrabalho, repositorioUsuario);
                var repositorioCursoOnline = new RepositorioCursoOnline(unidadeDeTrabalho, repositorioCurso);
                var repositorioUsuarioAtributoAdicional = new RepositorioUsuarioAtributoAdicional(unidadeDeTrabalho);
                var repositorioPremioRelatorio = new RepositorioPremioRelatorio(unidadeDeTrabalho);
                var repositorioRelatorioScript = new RepositorioRelatorioScript(unidadeDeTrabalho);
                var repositorioRelatorioScriptHistorico = new RepositorioRelatorioScriptHistorico(unidadeDeTrabalho);
                var repositorioRelatorioDeStatusDaEquipeNosCursos = new RepositorioRelatorioDeStatusDaEquipeNosCursos(unidadeDeTrabalho);

                // Built among the repositories because RepositorioRelatorioCursoExtraCurricular on
                // the next line takes it. The same instance later reaches
                // ServicoExportarParticipacao, ServicoCurso, ServicoLMS and, through that store,
                // the technical-training exporter.
                var servicoUsuarioHierarquiaLMS = new ServicoUsuarioHierarquiaLMS(repositorioUsuarioHierarquiaLms, repositorioUsuario, repositorioRelatorioDeStatusDaEquipeNosCursos, repositorioDepartamento);
                var repositorioRelatorioCursoExtracurricular = new RepositorioRelatorioCursoExtraCurricular(unidadeDeTrabalho, servicoUsuarioHierarquiaLMS, repositorioIdioma, repositorioUsuario, repositorioDepartamentoNiveisConcatenados);
                var repositorioCursoPresencial = new RepositorioCursoPresencial(unidadeDeTrabalho, repositorioCurso);
                var repositorioDespesaTurma = new RepositorioDespesaTurma(unidadeDeTrabalho);
                var repositorioDespesa = new RepositorioDespesa(unidadeDeTrabalho);
                var repositorioDespesaTraducao = new RepositorioDespesaTraducao(unidadeDeTrabalho);
                var repositorioAvaliacaoPesquisa = new RepositorioAvaliacaoPesquisa(unidadeDeTrabalho);
                var repositorioAvaliacaoPesquisaResposta = new RepositorioAvaliacaoPesquisaResposta(unidadeDeTrabalho);
                // Like the simplified online-course store, this trail report store takes the
                // globalization resources and servicoIdioma as well as the unit of work. The same
                // instance is later handed to ServicoRelatoriosTrilha and to ServicoTrilha.
                var repositorioRelatorioDetalhadoTrilhasUsuario = new RepositorioRelatorioDetalhadoTrilhasUsuario(unidadeDeTrabalho,repositorioGlobalizationResources,servicoIdioma);
                var repositorioConfiguracoesTrilhaMandatoria = new RepositorioConfiguracoesTrilhaMandatoria(unidadeDeTrabalho);
                // One audit store instance is used twice: inside servicoAuditoria, and directly by
                // ServicoUsuario.
                var repositorioAuditoria = new RepositorioAuditoriaSistema(unidadeDeTrabalho);
                var repositorioRegistroComunicadoTrilhaMandatoria = new RepositorioRegistroComunicadoTrilhaMandatoria(unidadeDeTrabalho);
                var repositorioConteudoEmail = new RepositorioConteudoEmail(unidadeDeTrabalho);
                var repositorioMoeda = new RepositorioMoedaOficial(unidadeDeTrabalho);
                // Both trail report stores here take servicoIdioma and repositorioUsuario. The
                // consolidated store goes to the consolidated and mandatory trail exporters. The
                // pending-requests store goes to ServicoRelatoriosTrilha and ServicoTrilha.
                var repositorioRelConsolidadoTrilhas = new RepositorioRelConsolidadoTrilhas(unidadeDeTrabalho,servicoIdioma,repositorioUsuario);
                var repositorioRelatorioSolicitacoesPendenteTrilhas = new RepositorioRelatorioSolicitacoesPendenteTrilhas(unidadeDeTrabalho,servicoIdioma,repositorioUsuario);
                var repositorioTrilha = new RepositorioTrilha(unidadeDeTrabalho);
                // EhParaUsarServicoRelPresencialNovo reads this store. It also goes to the
                // online-course, consolidated-trail and detailed-trail exporters and to
                // ServicoConfiguracao.
                var repositorioConfiguracao = new RepositorioConfiguracao(unidadeDeTrabalho);
                var repositorioConfiguracoesQRCode = new RepositorioConfiguracoesQRCode(unidadeDeTrabalho);
                var repositorioQRCode = new RepositorioQRCode(unidadeDeTrabalho);
                var repositorioConteudo = new RepositorioConteudo(unidadeDeTrabalho, repositorioUsuario);
                // RepositorioArquivo is built on repositorioConteudo. The CMS participation
                // exporter and ServicoCMS share this one file store.
                var repositorioArquivo = new RepositorioArquivo(unidadeDeTrabalho, repositorioConteudo);
                var repositorioPersonalizacao = new RepositorioPersonalizacao(unidadeDeTrabalho);
                var repositorioTarefasInformacao = new RepositorioTarefasInformacao(unidadeDeTrabalho);

                // _servicoGerenciador wraps a ServicoPersonalizacao that is created inline and
                // kept nowhere else. Most export tasks below take it. ServicoExportarBaseTeste,
                // ServicoExportarScript, the older ServicoExportarCursoPresencial and
                // ServicoExportarPdfPortfolio do not.
                var _servicoGerenciador = new ServicoGerenciadorLogoCliente(new ServicoPersonalizacao(unidadeDeTrabalho, repositorioPersonalizacao));

                // This one instance goes to two places: the ServicoCursoPresencial inside the
                // presence importer, and the last argument of the report runner. Either runner can
                // therefore reach it.
                var _servicoTarefasInformacoes = new ServicoTarefasInformacao(unidadeDeTrabalho, repositorioTarefasInformacao);

                LogAplicacao.ArmazenarLog("Fim Injeção de repositorios RepositorioQRCode", this.idTarefaEmExecucao);
                LogAplicacao.ArmazenarLog(" Inicio dos Servicos relatorio LevantamentoNecessidade", this.idTarefaEmExecucao);
                var repositorioLevantamentoNecessidade = new RepositorioLevantamentoNecessidade(unidadeDeTrabalho);
                var tarefaExportarRelatorioLevantamentoNecessidade = new ServicoExportarRelatorioLevantamentoNecessidade(repositorioUsuario, repositorioIdioma, repositorioLevantamentoNecessidade, repositorioGlobalizationResources, _servicoGerenciador);
                
                LogAplicacao.ArmazenarLog(" Inicio dos Servicos relatorio Previsto Realizado", this.idTarefaEmExecucao);
                // RepositorioPAT is shared. Besides the planned-versus-actual exporter on the next
                // line, ServicoPATLevantamentoNecessidade in the import section takes this same
                // instance.
                var repositorioPAT = new RepositorioPAT(unidadeDeTrabalho);
                var tarefaExportarRelatorioPrevistoRealizado = new ServicoExportarRelatorioPrevistoRealizado(repositorioPAT, servicoIdioma, repositorioGlobalizationResources, repositorioUsuario, _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoDespesaTurma", this.idTarefaEmExecucao);
                // ServicoMoedaOficial sits on RepositorioMoedaOficial, a different store type from
                // the RepositorioMoeda assembled in the import section. servicoDespesaTurma on the
                // next line is its only consumer.
                var servicoMoedaOficial = new ServicoMoedaOficial(repositorioMoeda);
                // servicoDespesaTurma is widely shared. The approval-flow, investment and
                // participation exporters, ServicoComunicadosLMS and ServicoLMS all take this same
                // instance.
                var servicoDespesaTurma = new ServicoDespesaTurma(repositorioDespesaTurma, repositorioIdioma, servicoMoedaOficial);
                var servicoDespesaTraducao = new ServicoDespesaTraducao(repositorioDespesaTraducao);
                
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoDespesa-conversor", this.idTarefaEmExecucao);
                // ServicoDespesa needs both the translation service and the class-expense service
                // built above, so those lines have to stay before it. ServicoExportarInvestimento
                // is its only consumer.
                var servicoDespesa = new ServicoDespesa(repositorioDespesa, servicoDespesaTraducao, servicoDespesaTurma, repositorioIdioma);
                var servicoRelatorioScriptExcel = new ServicoRelatorioScriptExcel();
                // ServicoRelatorioScript takes the Excel helper, which has no dependencies, the
                // script and script-history stores, repositorioUsuario and the unit of work
                // itself. ServicoExportarScript, built later, takes nothing but this service.
                var servicoRelatorioScript = new ServicoRelatorioScript(repositorioRelatorioScript, servicoRelatorioScriptExcel, unidadeDeTrabalho, repositorioRelatorioScriptHistorico, repositorioUsuario);
                var servicoUsuariosQueOUsuarioPodeVer = new ServicoUsuariosQueOUsuarioPodeVer(repositorioUsuario, repositorioPublicoAlvo);
                // The visibility services nest: the LMS variant wraps the plain one. The
                // presencial and online course exporters take the LMS variant. The
                // coupon-redemption exporter takes the plain one directly.
                var servicoUsuariosQueOUsuarioPodeVerLms = new ServicoUsuariosQueOUsuarioPodeVerLms(repositorioUsuarioHierarquiaLms, servicoUsuariosQueOUsuarioPodeVer, repositorioUsuario);
                var tarefaExportarBaseTeste = new ServicoExportarBaseTeste(repositorioUsuario);

                // servicoAuditoria is created here because the QR-code configuration service needs
                // it. The same instance, on the same unit of work, is reused by many services in
                // the import section, from ServicoConfiguracao to ServicoCursoPresencial.
                var servicoAuditoria = new ServicoAuditoriaSistema(unidadeDeTrabalho, repositorioAuditoria);
                var servicoConfigQRCode = new ServicoConfiguracoesQRCode(unidadeDeTrabalho, repositorioUsuario, servicoAuditoria, repositorioConfiguracoesQRCode);

                // One Criptografia instance serves the whole graph: ServicoQRCode here, and later
                // ServicoComunicadoPortal, ServicoUsuario, ServicoAvaliacaoPesquisa and
                // ServicoComunicadosLMS.
                var criptografia = new Criptografia();
                // The QR-code chain runs from the configuration service to ServicoQRCode. The
                // result is consumed only by ServicoExportarBaseUsuarios, which also takes the
                // user-account store and both department stores.
                var _servicoQRCode = new ServicoQRCode(servicoConfigQRCode, repositorioUsuario, repositorioQRCode, unidadeDeTrabalho, criptografia);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarBaseUsuarios" , this.idTarefaEmExecucao);
                var tarefaExportarBaseUsuarios = new ServicoExportarBaseUsuarios(repositorioGlobalizationResources, repositorioUsuario, repositorioDepartamento, repositorioDepartamentoNiveisConcatenados, repositorioIdioma, repositorioUsuarioConta, _servicoQRCode, _servicoGerenciador);
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarDelegacao", this.idTarefaEmExecucao);
                var tarefaExportarDelegacao = new ServicoExportarDelegacao(repositorioGlobalizationResources, repositorioIdioma, repositorioUsuariosLideres, repositorioUsuario, _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarCursoPresencial", this.idTarefaEmExecucao);
                // Declared through the interface so that either branch can assign it. The report
                // runner receives whichever IExportarCursoPresencial ends up here, in the same
                // argument position.
                IExportarCursoPresencial tarefaExportarCursoPresencial;
                // The choice comes from a stored setting, read while the graph is assembled and
                // through this task's own unit of work. A change to the setting affects the next
                // task built, not one already assembled.
                if (EhParaUsarServicoRelPresencialNovo(repositorioConfiguracao))
                {
                    // The newer exporter takes three dependencies the older one lacks:
                    // servicoIdioma, repositorioConfig and _servicoGerenciador. Its other
                    // arguments are the same instances in the same relative order.
                    tarefaExportarCursoPresencial = new ServicoExportarRelCursoPresencial(repositorioGlobalizationResources,
                                                                                    servicoIdioma,
                                                                                    repositorioUsuario,
                                                                                    repositorioIdioma,
                                                                                    repositorioPublicoAlvo,
                                                                                    repositorioRelatorioCursoPresencialCursos,
                                                                                    repositorioRelatorioCursoPresencialUsuarios,
                                                                                    repositorioMatriculaCursoPresencial,
                                                                                    servicoUsuariosQueOUsuarioPodeVerLms,
                                                                                    repositorioConfig,
                                                                                     _servicoGerenciador);
                }
                else
                {
                    // Taken when the setting is missing or false. This exporter does not receive
                    // _servicoGerenciador, servicoIdioma or the product configuration store.
                    tarefaExportarCursoPresencial = new ServicoExportarCursoPresencial(repositorioGlobalizationResources,
                                                                                    repositorioUsuario,
                                                                                    repositorioIdioma,
                                                                                    repositorioPublicoAlvo,
                                                                                    repositorioRelatorioCursoPresencialCursos,
                                                                                    repositorioRelatorioCursoPresencialUsuarios,
                                                                                    repositorioMatriculaCursoPresencial,
                                                                                    servicoUsuariosQueOUsuarioPodeVerLms);
                }

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarCursoOnline", this.idTarefaEmExecucao);
                // The online-course exporter takes both configuration-related stores except the
                // product one: repositorioConfiguracao here. Its additional-attribute store is the
                // same instance the coupon-redemption exporter and ServicoUsuario receive.
                var tarefaExportarCursoOnline = new ServicoExportarCursoOnline(repositorioGlobalizationResources,
                                                                               repositorioUsuario,
                                                                               repositorioRelatorioCursoOnlineCursos,
                                                                               repositorioRelatorioCursoOnlineUsuarios,
                                                                               repositorioCursoOnline,
                                                                               repositorioIdioma,
                                                                               repositorioPublicoAlvo,
                                                                               servicoUsuariosQueOUsuarioPodeVerLms,
                                                                               repositorioUsuarioAtributoAdicional,
                                                                               repositorioConfiguracao,
                                                                               _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarFluxoAprovação", this.idTarefaEmExecucao);
                // The approval-flow exporter reuses servicoDespesaTurma, so its expense data comes
                // from the same service instance as in the investment and participation exporters.
                var tarefaExportarFluxoDeAprovacaoPresencial = new ServicoExportarFluxoDeAprovacaoPresencial(repositorioGlobalizationResources,
                                                                                                             repositorioConfig,
                                                                                                             servicoIdioma,
                                                                                                             repositorioUsuario,
                                                                                                             servicoDespesaTurma, _servicoGerenciador);
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarRelPlanoTreinamentos", this.idTarefaEmExecucao);
                // This exporter takes the product configuration store, repositorioConfig, not
                // repositorioConfiguracao.
                var tarefaExportarRelPlanoTreinamentos = new ServicoExportarRelPlanoTreinamentos(repositorioGlobalizationResources,
                                                                                                 servicoIdioma,
                                                                                                 repositorioUsuario,
                                                                                                 repositorioConfig, _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarCursoOnlineSimplificado", this.idTarefaEmExecucao);
                // Reads through the simplified online-course store built at the top, which itself
                // holds the globalization resources and servicoIdioma. The exporter does not take
                // servicoIdioma directly.
                var tarefaExportarCursoOnlineSimplificado = new ServicoExportarCursoOnlineSimplificado(repositorioGlobalizationResources,
                                                                                                       repositorioIdioma,
                                                                                                       repositorioRelatorioCursoOnlineSimplificado,
                                                                                                       repositorioUsuario, _servicoGerenciador);

                // One ServicoAzureBlob, built with no constructor dependencies, is shared by
                // ServicoAvaliacaoPesquisa and handed to whichever runner is returned, import or
                // report.
                var servicoAzureBlob = new ServicoAzureBlob();

                LogAplicacao.ArmazenarLog(" Inicio dos serviços Dados sensiveis", this.idTarefaEmExecucao);
                // ServicoDadosSensiveis is built on the product configuration store. Only the
                // consolidated and detailed trail exporters receive it.
                var servicoDadosSensiveis = new ServicoDadosSensiveis(repositorioConfig);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarResgateCupons", this.idTarefaEmExecucao);
                var tarefaExportarResgateCupons = new ServicoExportarResgateCupons(repositorioGlobalizationResources, repositorioPremioRelatorio, repositorioIdioma, servicoUsuariosQueOUsuarioPodeVer, repositorioUsuario, repositorioUsuarioAtributoAdicional, _servicoGerenciador);

                var tarefaExportarScript = new ServicoExportarScript(servicoRelatorioScript);

                // ServicoRelatoriosTrilha combines repositorioUsuario with the detailed and
                // pending-request trail stores. The detailed, mandatory and request trail
                // exporters all share this instance.
                var servicoRelatoriosTrilha = new ServicoRelatoriosTrilha(repositorioUsuario, repositorioRelatorioDetalhadoTrilhasUsuario, repositorioRelatorioSolicitacoesPendenteTrilhas);

                var tarefaExportarParticipacaoConteudoCMS = new ServicoExportarParticipacaoConteudoCMS(repositorioGlobalizationResources, repositorioIdioma, repositorioArquivo, repositorioUsuario, _servicoGerenciador);
                // The mandatory-trail configuration service on the next line needs this
                // communication-record service, plus servicoAuditoria and servicoIdioma. That
                // configuration service later reaches ServicoUsuarioTrilhaDetalhe in the import
                // section as well as ServicoExportarTrilhaMandatoria.
                var servicoRegistroComunicadoTrilhaMandatoria = new ServicoRegistroComunicadoTrilhaMandatoria(repositorioRegistroComunicadoTrilhaMandatoria, repositorioConteudoEmail, unidadeDeTrabalho);
                var servicoConfiguracaoTrilhaMandatoria = new ServicoConfiguracoesTrilhaMandatoria(unidadeDeTrabalho, repositorioConfiguracoesTrilhaMandatoria, servicoAuditoria, repositorioUsuario, servicoRegistroComunicadoTrilhaMandatoria, servicoIdioma);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarTrilhaConsolidada", this.idTarefaEmExecucao);
                // The consolidated and detailed trail exporters both read repositorioConfiguracao
                // and servicoDadosSensiveis. Only the detailed one also takes repositorioConfig,
                // and it reads through ServicoRelatoriosTrilha rather than the consolidated store.
                var tarefaExportarTrilhaConsolidada = new ServicoExportarTrilhaConsolidada(repositorioGlobalizationResources, servicoIdioma, repositorioTrilha, repositorioRelConsolidadoTrilhas, repositorioUsuario, repositorioConfiguracao,servicoDadosSensiveis, _servicoGerenciador);
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarTrilhaDetalhada", this.idTarefaEmExecucao);
                var tarefaExportarTrilhaDetalhada = new ServicoExportarTrilhaDetalhada(repositorioGlobalizationResources, servicoIdioma, repositorioTrilha, servicoRelatoriosTrilha, repositorioUsuario, repositorioConfiguracao,repositorioConfig, servicoDadosSensiveis, _servicoGerenciador);
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarTrilhaDetalhada", this.idTarefaEmExecucao);
                // The mandatory-trail exporter reads from both the shared ServicoRelatoriosTrilha
                // and the consolidated store, and it takes the mandatory-trail configuration
                // service built before the trail exporters.
                var tarefaExportarTrilhaMandatoria = new ServicoExportarTrilhaMandatoria(repositorioGlobalizationResources, servicoIdioma, servicoRelatoriosTrilha, servicoConfiguracaoTrilhaMandatoria, repositorioRelConsolidadoTrilhas,repositorioUsuario, _servicoGerenciador);
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarTrilhaSolicitacao", this.idTarefaEmExecucao);
                var tarefaExportarTrilhaSolicitacao = new ServicoExportarTrilhaSolicitacao(repositorioGlobalizationResources, servicoRelatoriosTrilha, repositorioUsuario, repositorioIdioma, _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarTreinamentoTecnico", this.idTarefaEmExecucao);
                // The technical-training exporter reads through the extracurricular report store.
                // That store holds servicoUsuarioHierarquiaLMS, repositorioIdioma,
                // repositorioUsuario and the concatenated department levels store.
                var tarefaExportarTreinamentoTecnico = new ServicoExportarTreinamentoTecnico(repositorioGlobalizationResources,
                                                                                              repositorioRelatorioCursoExtracurricular,
                                                                                              repositorioUsuario,
                                                                                              repositorioIdioma, _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarInvestimento", this.idTarefaEmExecucao);
                // The investment exporter needs both course stores and both expense services, so
                // it has to come after servicoDespesa.
                var tarefaExportarInvestimento = new ServicoExportarInvestimento(repositorioGlobalizationResources,
                                                                                  repositorioUsuario,
                                                                                  repositorioCursoOnline,
                                                                                  repositorioCursoPresencial,
                                                                                  servicoDespesaTurma,
                                                                                  repositorioIdioma,
                                                                                  servicoDespesa,
                                                                                  _servicoGerenciador);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarParticipacao" , this.idTarefaEmExecucao);
                // The participation exporter combines the two course stores, the survey and
                // survey-answer stores, servicoDespesaTurma and servicoUsuarioHierarquiaLMS. The
                // survey stores are the same instances that ServicoAvaliacaoPesquisa and the
                // survey services use in the import section.
                var tarefaExportarParticipacao = new ServicoExportarParticipacao(repositorioGlobalizationResources,
                                                                                 repositorioIdioma,
                                                                                 repositorioCursoPresencial,
                                                                                 repositorioCursoOnline,
                                                                                 repositorioUsuario,
                                                                                 repositorioAvaliacaoPesquisa,
                                                                                 repositorioAvaliacaoPesquisaResposta,
                                                                                 servicoDespesaTurma,
                                                                                 _servicoGerenciador,
                                                                                 servicoUsuarioHierarquiaLMS);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoExportarParticipacao", this.idTarefaEmExecucao);
                // The content-link and target-audience exporters need only the globalization
                // resources, servicoIdioma, repositorioUsuario and _servicoGerenciador.
                var tarefaExportarRelVinculosConteudos = new ServicoExportarRelVinculosConteudos(repositorioGlobalizationResources, servicoIdioma, repositorioUsuario, _servicoGerenciador);

                var tarefaExportarRelPublicoAlvo = new ServicoExportarRelPublicoAlvo(repositorioGlobalizationResources, servicoIdioma, repositorioUsuario, _servicoGerenciador);

                // From here on, the objects mostly serve the import runner. The exception is the
                // portfolio PDF exporter near the end, and the services it depends on, which go to
                // the report runner.
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoDeImportacao", this.idTarefaEmExecucao);

                var repositorioAvaliacaoPesquisaGanho = new RepositorioAvaliacaoPesquisaGanho(unidadeDeTrabalho);
                var repositorioCadastroComplementarGanho = new RepositorioCadastroComplementarGanho(unidadeDeTrabalho);
                var repositorioConteudoBaseCusto = new RepositorioConteudoBaseCusto(unidadeDeTrabalho);
                var repositorioConteudoBaseGanho = new RepositorioConteudoBaseGanho(unidadeDeTrabalho);
                var repositorioCursoGanho = new RepositorioCursoGanho(unidadeDeTrabalho);
                var repositorioCursoCusto = new RepositorioCursoCusto(unidadeDeTrabalho);
                var repositorioCursoUsuarioPagamentoValor = new RepositorioCursoUsuarioPagamentoValor(
                    unidadeDeTrabalho);
                var repositorioPremioCampanhaCusto = new RepositorioPremioCampanhaCusto(unidadeDeTrabalho);
                var repositorioTrilhaCusto = new RepositorioTrilhaCusto(unidadeDeTrabalho);
                var repositorioUsuarioContaMovimentacao = new RepositorioUsuarioContaMovimentacao(unidadeDeTrabalho);
                var repositorioUsuarioSaldo = new RepositorioUsuarioSaldo(unidadeDeTrabalho);
                // RepositorioMoeda is built on the eleven cost, gain, balance and movement stores
                // above. The arguments follow its constructor's parameter order, not the order the
                // stores were declared in: the course cost store comes before the course gain
                // store.
                var repositorioMoedaBase = new RepositorioMoeda(unidadeDeTrabalho, repositorioAvaliacaoPesquisaGanho,
                                                                repositorioCadastroComplementarGanho, repositorioConteudoBaseCusto,
                                                                repositorioConteudoBaseGanho, repositorioCursoCusto, repositorioCursoGanho,
                                                                repositorioCursoUsuarioPagamentoValor, repositorioPremioCampanhaCusto,
                                                                repositorioTrilhaCusto, repositorioUsuarioContaMovimentacao,
                                                                repositorioUsuarioSaldo);
                // ServicoMoeda, created inline, is wrapped by ServicoMoedaValor and then by
                // ServicoMoedaCustoGanho. Only the outer cost-and-gain service is passed on.
                // ServicoAvaliacaoPesquisa, ServicoTrilha, ServicoGaleriaDeFotos and
                // ServicoCursoPresencial share it.
                var servicoMoedaValor = new ServicoMoedaValor(new ServicoMoeda(repositorioMoedaBase, servicoIdioma, servicoAuditoria, unidadeDeTrabalho));
                var servicoMoedaCustoGanho = new ServicoMoedaCustoGanho(servicoMoedaValor);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorCursoOnline", this.idTarefaEmExecucao);
                // Several processors take no constructor arguments.
                // ProcessadorParticipacaoCursoOnline takes servicoMoedaMovimentacao. The presence
                // and agenda processors take the presence importer, so they can only be built
                // after it, near the end.
                var processadorCursoOnline = new ProcessadorCursoOnline();

                // servicoMoedaMovimentacao sits on the same movement store instance that
                // RepositorioMoeda received. It is shared by the online participation processor,
                // RepositorioCursoOnlineAluno and the presencial presence processor.
                var servicoMoedaMovimentacao = new ServicoMoedaMovimentacao(unidadeDeTrabalho, repositorioUsuarioContaMovimentacao);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorParticipacaoCursoOnline", this.idTarefaEmExecucao);
                var processadorParticipacaoCursoOnline = new ProcessadorParticipacaoCursoOnline(servicoMoedaMovimentacao);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorConteudo", this.idTarefaEmExecucao);
                var processadorConteudo = new ProcessadorConteudo();

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorConteudoUser", this.idTarefaEmExecucao);
                var processadorConteudoUser = new ProcessadorConteudoUser();

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorConteudo", this.idTarefaEmExecucao);
                var processadorParticipacaoConteudo = new ProcessadorParticipacaoConteudo();

                var processadorMoedas = new ProcessadorMoedas();
                var processadorPerfilOrcamento = new ProcessadorPerfilOrcamento();

                // The stores from here on back the services that make up ServicoCursoPresencial,
                // and through it the presence importer. Each takes the shared unit of work. A few
                // also take other stores, so those lines have to follow their dependencies.
                var repositorioAluno = new RepositorioAluno(unidadeDeTrabalho);
                var repositorioTutor = new RepositorioTutor(unidadeDeTrabalho);
                var repositorioProfessor = new RepositorioProfessor(unidadeDeTrabalho);
                var repositorioResponsavelCurso = new RepositorioResponsavelCurso(unidadeDeTrabalho);
                var repositorioCategoriaUnica = new RepositorioCategoriaUnica(unidadeDeTrabalho);
                var repositorioSolicitacao = new RepositorioSolicitacao(unidadeDeTrabalho);
                var repositorioSolicitacaoTreinamento = new RepositorioSolicitacaoTreinamento(unidadeDeTrabalho);
                var repositorioSubTrilha = new RepositorioSubTrilha(unidadeDeTrabalho);
                var repositorioTrilhaAvaliacao = new RepositorioTrilhaAvaliacaoPesquisa(unidadeDeTrabalho);
                var repositorioTrilhaSubTrilha = new RepositorioTrilhaSubTrilha(unidadeDeTrabalho);
                var repositorioTrilhaIndividual = new RepositorioTrilhaIndividual(unidadeDeTrabalho, repositorioTrilhaSubTrilha);
                var repositorioTrilhaIndividualItem = new RepositorioTrilhaIndividualItem(unidadeDeTrabalho);
                var repositorioTrilhaIndividualDetalhe = new RepositorioTrilhaIndividualDetalhe(unidadeDeTrabalho);
                var repositorioProcessoDeIntegracao = new RepositorioProcessoDeIntegracao(unidadeDeTrabalho);
                var repositorioCompetencia = new RepositorioCompetencia(unidadeDeTrabalho);
                var repositorioCompetenciaOrigem = new RepositorioCompetenciaOrigem(unidadeDeTrabalho);
                var repositorioCargo = new RepositorioCargo(unidadeDeTrabalho);
                var repositorioCargoCompetenciaNivel = new RepositorioCargoCompetenciaNivel(unidadeDeTrabalho);
                var repositorioPais = new RepositorioPais(unidadeDeTrabalho);
                var repositorioOrgaoResponsavel = new RepositorioOrgaoResponsavel(unidadeDeTrabalho);
                var repositorioEmpresa = new RepositorioEmpresa(unidadeDeTrabalho);
                var repositorioIntegracaoHistorico = new RepositorioIntegracaoHistorico(unidadeDeTrabalho);

                // ServicoIntegracaoHistorico is created in the middle of the store list because
                // ServicoEmpresa and ServicoUsuario take it.
                var servicoIntegracao = new ServicoIntegracaoHistorico(repositorioIntegracaoHistorico);
                var repositorioTemaLayout = new RepositorioTemaLayout(unidadeDeTrabalho);
                var repositorioPosicao = new RepositorioPosicao(unidadeDeTrabalho);
                var repositorioDashboardComponente = new RepositorioDashboardComponente(unidadeDeTrabalho);
                var repositorioRegraDePublicoAlvo = new RepositorioRegraDePublicoAlvo(unidadeDeTrabalho);
                var repositorioMsgEmailAgendada = new RepositorioMensagemEmailAgendada(unidadeDeTrabalho);
                var repositorioMsgEmailAgendadaHistorico = new RepositorioMensagemEmailAgendadaHistorico(unidadeDeTrabalho);
                var repositorioMsgEmailEnviadas = new RepositorioMensagemEmailEnviadas(unidadeDeTrabalho);
                var repositorioConfigTemplateEmail = new RepositorioConfiguracaoTemplateEmail(unidadeDeTrabalho);
                var repositorioNivelMilhas = new RepositorioNivelMilhasUsuario(unidadeDeTrabalho);
                var repositorioGrupoAcesso = new RepositorioGrupoAcesso(unidadeDeTrabalho);
                var repositorioHistoricoSenha = new RepositorioHistoricoSenha(unidadeDeTrabalho);
                var repositorioEmpresaUnidade = new RepositorioEmpresaUnidade(unidadeDeTrabalho);
                var repositorioDominiosValidos = new RepositorioDominiosValidos(unidadeDeTrabalho);
                var repositorioHistoricoEmail = new RepositorioHistoricoEmail(unidadeDeTrabalho);
                var repositorioCentroCusto = new RepositorioCentroCusto(unidadeDeTrabalho);
                var repositorioSolicitacaoAlerta = new RepositorioSolicitacaoAlerta(unidadeDeTrabalho);

                // RepositorioCursosPatLevantamento needs repositorioUsuario. It is shared by
                // RepositorioCursoOnlineAluno, ServicoPATLevantamentoNecessidade and
                // ServicoSolicitacao.
                var repositorioCursosPatLevantamento = new RepositorioCursosPatLevantamento(unidadeDeTrabalho, repositorioUsuario);

                var repositorioPatLevantamentoNecessidade = new RepositorioPATLevantamentoNecessidade(unidadeDeTrabalho);

                var repositorioHistoricoMatriculaOnline = new RepositorioHistoricoMatriculaOnline(unidadeDeTrabalho);
                var repositorioHistoricoMatriculaPresencial = new RepositorioHistoricoMatriculaPresencial(unidadeDeTrabalho);
                // This repository takes a service. RepositorioCursoOnlineAluno receives
                // servicoMoedaMovimentacao, so it cannot move above the line that creates that
                // service.
                var repositorioCursoOnlineAluno = new RepositorioCursoOnlineAluno(unidadeDeTrabalho, repositorioAluno, repositorioCursosPatLevantamento, servicoMoedaMovimentacao);

                var repositorioTurmaOnline = new RepositorioTurmaOnline(unidadeDeTrabalho);

                var repositorioComentario = new RepositorioComentario(unidadeDeTrabalho);
                var repositorioConteudoGap = new RepositorioConteudoGap(unidadeDeTrabalho, repositorioConteudo);
                var repositorioTag = new RepositorioTag(unidadeDeTrabalho);
                var repositorioGap = new RepositorioGap(unidadeDeTrabalho);
                var repositorioAtividade = new RepositorioAtividade(unidadeDeTrabalho);
                var repositorioMediaUsuarioCurso = new RepositorioMediaUsuarioCurso(unidadeDeTrabalho);
                var repositorioCursoOrigem = new RepositorioCursoOrigem(unidadeDeTrabalho);
                var repositorioCursoAvaliacaoResposta = new RepositorioCursoAvaliacaoResposta(unidadeDeTrabalho);
                var repositorioAgenda = new RepositorioAgenda(unidadeDeTrabalho);
                var repositorioHistoricoImportacaoCurso = new RepositorioHistoricoImportacaoCurso(unidadeDeTrabalho);
                var repositorioTurmaPresencial = new RepositorioTurmaPresencial(unidadeDeTrabalho);
                var repositorioCursoUsuarioPagamento = new RepositorioCursoUsuarioPagamento(unidadeDeTrabalho);
                var repositorioLancamentoHistorico = new RepositorioLancamentoHistorico(unidadeDeTrabalho);
                var repositorioCursoPresencialHistoricoCancelamento = new RepositorioCursoPresencialHistoricoCancelamento(unidadeDeTrabalho);
                var repositorioTurmaPresencialListaDeEspera = new RepositorioTurmaPresencialListaDeEspera(unidadeDeTrabalho);
                var repositorioInstituicao = new RepositorioInstituicao(unidadeDeTrabalho);
                var repositorioImportacaoUsuarioLog = new RepositorioImportacaoUsuarioLog(unidadeDeTrabalho);
                // The supplier and instructor stores form a chain. RepositorioDeCursoBase feeds
                // the supplier-course and instructor-course stores, and RepositorioDeInstrutor
                // wraps RepositorioProfessor. RepositorioDeFornecedor and
                // RepositorioInstrutorFornecedor, built further down, take those.
                var repositorioDeCursoBase = new RepositorioDeCursoBase(unidadeDeTrabalho, repositorioIdioma);
                var repositorioDeCursosDoFornecedor = new RepositorioDeCursosDoFornecedor(unidadeDeTrabalho, repositorioDeCursoBase);
                var repositorioCursoDoInstrutor = new RepositorioCursoDoInstrutor(unidadeDeTrabalho, repositorioDeCursoBase);
                var repositorioDeInstrutor = new RepositorioDeInstrutor(unidadeDeTrabalho, repositorioProfessor);
                var repositorioTipoTreinamento = new RepositorioTipoTreinamento(unidadeDeTrabalho);
                var repositorioTreinamentoSegurancaTrabalho = new RepositorioTreinamentoSegurancaTrabalho(unidadeDeTrabalho);
                var repositorioCursoIndicadoPara = new RepositorioCursoIndicadoPara(unidadeDeTrabalho);
                var repositorioIntegracaoW3AcervoPDI = new RepositorioIntegracaoW3AcervoPDI(unidadeDeTrabalho);
                var repositorioMatriculaAulaPresencial = new RepositorioMatriculaAulaPresencial(unidadeDeTrabalho);
                var repositorioAlunoAgenda = new RepositorioAlunoAgenda(unidadeDeTrabalho);
                var repositorioCursoAvaliacaoPesquisa = new RepositorioCursoAvaliacaoPesquisa(unidadeDeTrabalho);
                var repositorioTurmaAvaliacaoResposta = new RepositorioTurmaAvaliacaoPesquisaResposta(unidadeDeTrabalho);
                var repositorioAvalPesquisaAvalCategoria = new RepositorioAvalPesquisaAvalCategoria(unidadeDeTrabalho);
                // The survey-category store takes the survey-to-category link store from the line
                // above. ServicoAvaliacaoPesquisaCategoria later receives both.
                var repositorioAvalPesqCategoria = new RepositorioAvaliacaoPesquisaCategoria(unidadeDeTrabalho, repositorioAvalPesquisaAvalCategoria);
                var repositorioAvalPesqResp = new RepositorioAvalPesqRespostaConsolidada(unidadeDeTrabalho);
                var repositorioQuestao = new RepositorioQuestao(unidadeDeTrabalho);
                var repositorioQuestaoQuesito = new RepositorioQuestaoQuesito(unidadeDeTrabalho);
                var repositorioQuestaoEscala = new RepositorioQuestaoEscala(unidadeDeTrabalho);
                var repositorioPessoa = new RepositorioPessoa(unidadeDeTrabalho);
                var repositorioPessoaExterna = new RepositorioPessoaExterna(unidadeDeTrabalho);
                var repositorioHistoricoConfiguracaoCertificadoCurso = new RepositorioHistoricoConfiguracaoCertificadoCurso(unidadeDeTrabalho);
                var repositorioImportacaoUsuarioCurso = new RepositorioImportacaoUsuarioCurso(unidadeDeTrabalho);
                var repositorioDeFornecedor = new RepositorioDeFornecedor(unidadeDeTrabalho, repositorioDeCursosDoFornecedor, repositorioDeCursoBase, repositorioCursoOnline);
                var repositorioInstrutorFornecedor = new RepositorioInstrutorFornecedor(unidadeDeTrabalho, repositorioDeFornecedor, repositorioDeInstrutor, repositorioCursoDoInstrutor);
                var repositorioUsuariosTrilha = new RepositorioUsuariosTrilha(unidadeDeTrabalho);
                var repositorioUsuarioTrilhaDetalhe = new RepositorioUsuarioTrilhaDetalhe(unidadeDeTrabalho);
                var repositorioUsuarioStatusConteudosTrilha = new RepositorioUsuarioStatusConteudosTrilha(unidadeDeTrabalho);
                var repositorioUsuarioStatusConteudosTrilhaRecrutamento = new RepositorioUsuarioStatusConteudosTrilhaRecrutamento(unidadeDeTrabalho);
                var repositorioTrilhaIndividualConteudoUsuario = new RepositorioTrilhaIndividualConteudoUsuario(unidadeDeTrabalho);
                var repositorioRegistroComunicadoTrilha = new RepositorioRegistroComunicadoTrilha(unidadeDeTrabalho);
                var repositorioRegistroComunicadoTrilhaOperacao = new RepositorioRegistroComunicadoTrilhaOperacao(unidadeDeTrabalho);
                var repositorioTrilhaBaseInscricaoAutomatica = new RepositorioTrilhaBaseInscricaoAutomatica(unidadeDeTrabalho);
                var repositorioTrilhaIndividualInscricaoAutomatica = new RepositorioTrilhaIndividualInscricaoAutomatica(unidadeDeTrabalho);
                var repositorioTrilhaDetalhe = new RepositorioTrilhaDetalhe(unidadeDeTrabalho);
                var repositorioTrilhaEscola = new RepositorioTrilhaEscola(unidadeDeTrabalho);
                var repositorioAreaSistema = new RepositorioAreaSistema(unidadeDeTrabalho);
                var repositorioResponsavelTrilha = new RepositorioResponsavelTrilha(unidadeDeTrabalho);
                var repositorioMenuSistemaItem = new RepositorioMenuSistemaItem(unidadeDeTrabalho); 
                // ServicoConfiguracao combines the unit of work, servicoAuditoria and
                // repositorioConfiguracao. It is passed to ServicoHistoricoEmail,
                // ServicoSubTrilha, ServicoInformacoesCurso, ServicoCurso, ServicoTrilha and
                // ServicoRelatorioPortfolio.
                var servicoConfiguracao = new ServicoConfiguracao(unidadeDeTrabalho, servicoAuditoria, repositorioConfiguracao);
                var servicoImagem = new ServicoImagem();
                var servicoImagemCurso = new ServicoImagemCurso(servicoImagem);
                var servicoPublicoAlvo = new ServicoPublicoAlvo(unidadeDeTrabalho, repositorioPublicoAlvo, repositorioRegraDePublicoAlvo);
                var servicoEmpresa = new ServicoEmpresa(repositorioEmpresa, servicoImagem, servicoIdioma, unidadeDeTrabalho, servicoIntegracao, repositorioUsuario, servicoAuditoria, repositorioTemaLayout);
                // One PipelineHandler, held as searchOperation, is shared by ServicoUsuario and
                // ServicoAvaliacaoPesquisa.
                var searchOperation = new PipelineHandler();
                var servicoTemaLayout = new ServicoTemaLayout(repositorioTemaLayout);
                var servicoTemplate = new ServicoTemplate();
                // ServicoComunicadoPortal needs servicoTemaLayout from two lines up and the shared
                // Criptografia. ServicoUsuario takes it.
                var servicoComunicadoPortal = new ServicoComunicadoPortal(servicoIdioma, repositorioSolicitacaoAlerta, servicoTemaLayout, criptografia);
                var servicoConteudoGap = new ServicoConteudoGap(repositorioConteudoGap, servicoIdioma, repositorioConteudo, unidadeDeTrabalho);
                var servicoCompetencia = new ServicoCompetencia(unidadeDeTrabalho, repositorioCompetencia, repositorioCompetenciaOrigem, repositorioUsuario, repositorioCargo, servicoAuditoria);
                var servicoTag = new ServicoTag(repositorioTag);
                var servicoHistoricoEmail = new ServicoHistoricoEmail(unidadeDeTrabalho, repositorioHistoricoEmail, repositorioUsuario, servicoConfiguracao);
                var servicoDominiosValidos = new ServicoDominiosValidos(repositorioDominiosValidos);
                var servicoRegraDePublicoAlvo = new ServicoRegraDePublicoAlvo(unidadeDeTrabalho, repositorioRegraDePublicoAlvo, servicoPublicoAlvo, repositorioPublicoAlvo);
                var servicoPosicao = new ServicoPosicao(repositorioPosicao, unidadeDeTrabalho);
                var servicoEmpresaUnidade = new ServicoEmpresaUnidade(repositorioEmpresaUnidade, unidadeDeTrabalho);
                var servicoHistoricoSenha = new ServicoHistoricoSenha(unidadeDeTrabalho, repositorioHistoricoSenha);
                var servicoValidacaoGrupoAcesso = new ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema(repositorioUsuario, repositorioGrupoAcesso);
                // ServicoUsuario has a long positional parameter list, so adding a constructor
                // parameter shifts every later argument here. The null literal, here and in many
                // constructor calls below, leaves that dependency unset for the objects this
                // factory builds.
                var servicoUsuario = new ServicoUsuario(repositorioUsuario, servicoImagem, servicoIdioma, repositorioPais, repositorioOrgaoResponsavel, unidadeDeTrabalho, criptografia, servicoEmpresa, servicoPublicoAlvo, servicoIntegracao, repositorioDepartamento, repositorioCargo, repositorioPosicao, repositorioDashboardComponente, servicoComunicadoPortal, null, repositorioNivelMilhas, repositorioGrupoAcesso, searchOperation, servicoAuditoria, repositorioConfig, repositorioPublicoAlvo, servicoHistoricoSenha, servicoValidacaoGrupoAcesso, servicoPosicao, servicoEmpresaUnidade, repositorioProcessoDeIntegracao, repositorioEmpresa, repositorioAuditoria, servicoRegraDePublicoAlvo, servicoDominiosValidos, repositorioUsuarioAtributoAdicional, repositorioUsuarioHierarquiaLms, servicoHistoricoEmail, repositorioUsuarioConta, repositorioCentroCusto);
                // servicoAluno needs only stores plus servicoValidacaoGrupoAcesso. ServicoSurvey,
                // ServicoInformacoesCurso, ServicoTrilha, ServicoCursoAcaoHistorico, ServicoLMS,
                // ServicoSolicitacao and ServicoRelatorioPortfolio all share this instance.
                var servicoAluno = new ServicoAluno(unidadeDeTrabalho, repositorioAluno, repositorioCurso, repositorioCursoPresencial, repositorioCursoOnline, repositorioTrilhaIndividual, repositorioMatriculaCursoPresencial, repositorioUsuario, repositorioTrilha, servicoValidacaoGrupoAcesso, null, repositorioCursoOnlineAluno);
                var servicoMediaGeral = new ServicoMediaGeral(repositorioMediaUsuarioCurso, servicoUsuario);
                var servicoGap = new ServicoGap(repositorioGap, unidadeDeTrabalho, servicoAuditoria, repositorioProcessoDeIntegracao, servicoUsuario, servicoConteudoGap, servicoIdioma);
                var servicoTrilhaBaseInscricaoAutomatica = new ServicoTrilhaBaseInscricaoAutomatica(repositorioTrilhaBaseInscricaoAutomatica, unidadeDeTrabalho);
                var servicoTrilhaIndividualInscricaoAutomatica = new ServicoTrilhaIndividualInscricaoAutomatica(repositorioTrilhaIndividualInscricaoAutomatica, unidadeDeTrabalho);
                // Trail communication records depend on both automatic-enrolment services above.
                // ServicoTrilhaIndividual, ServicoSubTrilha and ServicoTrilha depend on this
                // record service, so these lines run in that chain's order.
                var servicoRegistroComunicadoTrilha = new ServicoRegistroComunicadoTrilha(repositorioRegistroComunicadoTrilha, repositorioRegistroComunicadoTrilhaOperacao, unidadeDeTrabalho, repositorioTrilha, repositorioTrilhaSubTrilha, repositorioTrilhaIndividual, servicoTrilhaBaseInscricaoAutomatica, servicoTrilhaIndividualInscricaoAutomatica, repositorioConteudoEmail);
                var servicoUsuariosTrilha = new ServicoUsuariosTrilha(unidadeDeTrabalho, repositorioUsuariosTrilha);
                var servicoUsuarioTrilhaDetalhe = new ServicoUsuarioTrilhaDetalhe(repositorioUsuarioTrilhaDetalhe, servicoConfiguracaoTrilhaMandatoria);
                var servicoTrilhaSubTrilha = new ServicoTrilhaSubTrilha(repositorioTrilhaSubTrilha);
                var servicoTrilhaIndividual = new ServicoTrilhaIndividual(servicoIdioma, repositorioTrilha, repositorioTrilhaIndividual, repositorioUsuario, repositorioSubTrilha, unidadeDeTrabalho,
                                                                        servicoRegistroComunicadoTrilha, servicoUsuariosTrilha, servicoTrilhaSubTrilha, repositorioTrilhaIndividualItem);
                // ServicoSubTrilha needs servicoTrilhaIndividual, servicoUsuario and
                // servicoConfiguracao. In turn, ServicoAvaliacaoPesquisa, ServicoLMS and
                // ServicoCursoPresencial need it.
                var servicoSubTrilha = new ServicoSubTrilha(unidadeDeTrabalho, repositorioSubTrilha, repositorioIdioma, repositorioCompetencia, servicoAuditoria, servicoIdioma,
                                                            repositorioTrilha, servicoTrilhaSubTrilha, servicoTrilhaIndividual, repositorioTrilhaSubTrilha, servicoRegistroComunicadoTrilha, servicoUsuario, servicoConfiguracao);
                var servicoTrilhaUsuario = new ServicoTrilhaUsuario(repositorioTrilhaIndividual, repositorioTrilha, repositorioUsuario);
                var servicoQuestaoQuesito = new ServicoQuestaoQuesito(unidadeDeTrabalho, repositorioQuestaoQuesito, servicoIdioma, servicoAuditoria);
                var servicoCursoAvaliacaoPesquisa = new ServicoCursoAvaliacaoPesquisa(repositorioCursoAvaliacaoPesquisa);
                var servicoTurmaAvaliacaoResposta = new ServicoTurmaAvaliacaoPesquisaResposta(repositorioTurmaAvaliacaoResposta, repositorioAluno, repositorioCursoAvaliacaoPesquisa);
                var servicoAvalPesqCategoria = new ServicoAvaliacaoPesquisaCategoria(unidadeDeTrabalho, repositorioAvalPesqCategoria, repositorioAvalPesquisaAvalCategoria, servicoAuditoria, servicoIdioma);
                var servicoAvalPesqResp = new ServicoAvalPesqRespostaConsolidada(unidadeDeTrabalho, repositorioAvalPesqResp);
                var servicoImagemAvaliacao = new ServicoImagemAvaliacao(servicoImagem);
                var servicoUploadArquivo = new ServicoUploadArquivo();
                // ServicoAvaliacaoPesquisa brings together the survey category and answer
                // services, ServicoUsuario, ServicoSubTrilha, the cost-and-gain service, the
                // shared blob service and an upload service. Everything it takes must already
                // exist, so it comes after the trail services.
                var servicoAvalPesquisa = new ServicoAvaliacaoPesquisa(
                    unidadeDeTrabalho, servicoAvalPesqCategoria, servicoIdioma, repositorioAvaliacaoPesquisa, repositorioQuestao, servicoUsuario,
                    repositorioAvaliacaoPesquisaResposta, repositorioPessoa, servicoQuestaoQuesito, repositorioQuestaoQuesito, repositorioUsuario,
                    repositorioCompetencia, repositorioQuestaoEscala, repositorioCargoCompetenciaNivel, searchOperation, servicoAuditoria,
                    servicoMoedaCustoGanho, servicoTurmaAvaliacaoResposta, servicoAvalPesqResp, repositorioCursoAvaliacaoPesquisa,
                    servicoSubTrilha, criptografia, servicoImagemAvaliacao, servicoAzureBlob, servicoUploadArquivo);

                var servicoProgressoAvaliacao = new ServicoProgressoAvaliacao(repositorioAvaliacaoPesquisaResposta);
                var servicoAvaliacaoPesquisaResposta = new ServicoAvaliacaoPesquisaResposta(repositorioAvaliacaoPesquisaResposta, servicoCursoAvaliacaoPesquisa, servicoAvalPesquisa);
                var servicoInformacoesSurvey = new ServicoInformacoesSurvey(repositorioAvaliacaoPesquisaResposta, repositorioAvaliacaoPesquisa);
                // ServicoSurvey is built from the survey services above plus servicoUsuario and
                // servicoAluno. ServicoCurso, ServicoLMS and ServicoSolicitacao share it.
                var servicoSurvey = new ServicoSurvey(servicoAvaliacaoPesquisaResposta, servicoAvalPesquisa, servicoAvalPesqCategoria, servicoProgressoAvaliacao,
                                                    repositorioAvaliacaoPesquisa, repositorioAvaliacaoPesquisaResposta, repositorioAvalPesqResp, servicoInformacoesSurvey,  servicoIdioma, servicoUsuario, servicoAluno);
                // ServicoInformacoesCurso reads the course cost and course gain stores that also
                // sit under RepositorioMoeda, so both see the same store instances.
                var servicoInformacoesCurso = new ServicoInformacoesCurso(repositorioCursoOnline, repositorioCursoPresencial, servicoAluno, servicoConfiguracao, repositorioUsuario,
                                                                        repositorioCursoOnlineAluno, repositorioCursoCusto, repositorioCursoGanho, repositorioIdioma);
                var repositorioCursoCategoriaUnica = new RepositorioCursoCategoriaUnica(unidadeDeTrabalho);
                var repositorioCursoCursoCategoria = new RepositorioCursoCursoCategoria(unidadeDeTrabalho);
                var repositorioAulaPresencial = new RepositorioAulaPresencial(unidadeDeTrabalho);

                // ServicoPATLevantamentoNecessidade receives the RepositorioPAT instance created
                // for the planned-versus-actual exporter. ServicoCurso takes it on the next line.
                var servicoPATLevantamentoNecessidade = new ServicoPATLevantamentoNecessidade(unidadeDeTrabalho, repositorioUsuario, repositorioIdioma, repositorioCategoriaUnica, repositorioPatLevantamentoNecessidade, repositorioCurso, repositorioCursosPatLevantamento, servicoIdioma, repositorioCursoOnline, repositorioCursoPresencial, repositorioPAT);
                // ServicoCurso gathers many of the course-side services built above, including
                // survey, course information and the PAT service. Its last three slots are null.
                var servicoCurso = new ServicoCurso(repositorioResponsavelCurso, servicoUsuarioHierarquiaLMS, servicoImagemCurso, servicoCompetencia, servicoTag, servicoGap, servicoIdioma, repositorioUsuario, repositorioCurso, servicoSurvey, servicoMediaGeral, servicoConfiguracao, servicoInformacoesCurso, repositorioComentario, repositorioCursoCursoCategoria, repositorioAulaPresencial, servicoPATLevantamentoNecessidade, repositorioCursoOnline, repositorioCursoPresencial, null, null, null);
                // ServicoGrupoUsuario is built before ServicoTrilha because the trail service
                // takes it. ServicoCursoPresencial takes it too.
                var servicoGrupoUsuario = new ServicoGrupoUsuario(unidadeDeTrabalho, repositorioEmpresa, repositorioAreaSistema, repositorioGrupoAcesso, repositorioIdioma, repositorioUsuario, repositorioPublicoAlvo, repositorioMenuSistemaItem, servicoPublicoAlvo, servicoValidacaoGrupoAcesso);
                // ServicoTrilha takes many trail stores and services, with several null slots in
                // between. Any change to its parameter list has to be matched slot by slot here.
                var servicoTrilha = new ServicoTrilha(unidadeDeTrabalho, repositorioIdioma, repositorioTrilha, repositorioPublicoAlvo, repositorioCompetencia, repositorioSubTrilha, repositorioUsuario,
                                                    repositorioEmpresa, repositorioCargo, repositorioDepartamento, repositorioTrilhaEscola, repositorioAreaSistema, repositorioTrilhaIndividual, repositorioCursoPresencial,
                                                    repositorioCursoOnline, servicoAuditoria, servicoIdioma, repositorioResponsavelTrilha, servicoGrupoUsuario, repositorioRelatorioDetalhadoTrilhasUsuario,
                                                    repositorioUsuarioTrilhaDetalhe, repositorioUsuarioStatusConteudosTrilha, repositorioUsuarioStatusConteudosTrilhaRecrutamento,
                                                    repositorioTrilhaIndividualConteudoUsuario, repositorioTrilhaAvaliacao, servicoMoedaCustoGanho, null, null, servicoTrilhaIndividual, null, null, servicoRegistroComunicadoTrilha, null, null,
                                                    repositorioAluno, repositorioSolicitacao, repositorioRelatorioSolicitacoesPendenteTrilhas, servicoAluno, servicoUsuariosTrilha, servicoUsuarioTrilhaDetalhe, repositorioTrilhaIndividualDetalhe, servicoAvalPesquisa,
                                                    servicoPublicoAlvo, repositorioTrilhaIndividualItem, servicoConfiguracao, null, servicoImagem);

                var servicoCursoUsuarioPagamento = new ServicoCursoUsuarioPagamento(repositorioCursoUsuarioPagamento, repositorioUsuario, repositorioCurso, repositorioUsuarioSaldo);
                var servicoUsuarioConta = new ServicoUsuarioConta(unidadeDeTrabalho, repositorioUsuarioConta, repositorioUsuario, repositorioMoedaBase, repositorioUsuarioContaMovimentacao, servicoIdioma);
                // ServicoCursoAcaoHistorico needs the payment and account services from the two
                // lines above, plus servicoAluno and the launch-history store. ServicoLMS,
                // ServicoSolicitacao and ServicoCursoPresencial share it.
                var servicoCursoAcaoHistorico = new ServicoCursoAcaoHistorico(servicoCursoUsuarioPagamento, servicoUsuarioConta, servicoAluno, repositorioLancamentoHistorico);
                // ServicoLMS comes after ServicoCurso and ServicoTrilha because it takes both.
                // ServicoCursoPresencial, ServicoCMS and ServicoRelatorioPortfolio later receive
                // this same instance.
                var servicoLMS = new ServicoLMS(unidadeDeTrabalho, repositorioCurso, repositorioCursoOnline, repositorioCursoPresencial, repositorioAtividade, repositorioAluno,
                                                repositorioTutor, repositorioProfessor, repositorioCategoriaUnica, repositorioSolicitacao, repositorioSolicitacaoTreinamento,
                                                repositorioSubTrilha, repositorioTrilha, repositorioTrilhaAvaliacao, repositorioTrilhaIndividual, repositorioTrilhaIndividualDetalhe, repositorioUsuario,
                                                servicoCurso, null, null, servicoTrilha, servicoTrilhaIndividual, servicoImagemCurso, servicoUsuario, servicoSubTrilha, servicoAluno, servicoSurvey, null, servicoInformacoesCurso,
                                                repositorioTrilhaDetalhe, repositorioMatriculaCursoPresencial, repositorioPublicoAlvo, servicoIdioma, servicoCursoAcaoHistorico, null, null, servicoUsuarioHierarquiaLMS, null, null, null, repositorioResponsavelCurso,
                                                null, null, repositorioCursoAvaliacaoPesquisa, repositorioRelatorioCursoPresencialUsuarios, servicoDespesaTurma, servicoValidacaoGrupoAcesso, servicoTrilhaUsuario,
                                                repositorioHistoricoMatriculaPresencial, repositorioHistoricoMatriculaOnline, repositorioCursoCategoriaUnica, repositorioCursoOnlineAluno, null, null,
                                                repositorioTurmaOnline, repositorioUsuariosTrilha, repositorioAlunoAgenda, null);

                var servicoInstituicao = new ServicoInstituicao(repositorioInstituicao);

                var servicoExportacaoExcel = new ServicoExportacaoExcel(servicoIdioma, repositorioUsuario, repositorioAluno);

                var servicoEventoOutlook = new ServicoEventoOutlook();

                var servicoHistoricoConfiguracaoCertificadoCurso = new ServicoHistoricoConfiguracaoCertificadoCurso(unidadeDeTrabalho, repositorioHistoricoConfiguracaoCertificadoCurso);
                var servicoDeCursoBase = new ServicoDeCursoBase(repositorioDeCursoBase, servicoIdioma, repositorioCurso, repositorioDeCursosDoFornecedor, repositorioCursoDoInstrutor);
                var servicoDeFornecedor = new ServicoDeFornecedor(repositorioDeFornecedor, servicoIdioma, servicoDeCursoBase, repositorioDeCursosDoFornecedor, repositorioInstrutorFornecedor, servicoInstituicao);
                var servicoTipoTreinamento = new ServicoTipoTreinamento(repositorioTipoTreinamento, unidadeDeTrabalho);
                var servicoTreinamentoSegurancaTrabalho = new ServicoTreinamentoSegurancaTrabalho(repositorioTreinamentoSegurancaTrabalho, unidadeDeTrabalho);
                var servicoIntegracaoW3AcervoPDIEspecialidade = new ServicoIntegracaoW3AcervoPDI(unidadeDeTrabalho, repositorioIntegracaoW3AcervoPDI);
                var servicoAlunoAgenda = new ServicoAlunoAgenda(repositorioAlunoAgenda);
                var servicoComunicadosLms = new ServicoComunicadosLMS(repositorioCursoPresencial, repositorioCursoOnline, repositorioAluno, servicoIdioma, criptografia, servicoEventoOutlook, repositorioUsuario, servicoDespesaTurma, servicoTemaLayout);
                // The namespace is written out because it is not among the using directives; lms
                // resolves against the enclosing br.ixvanor.produto namespace. After the first
                // eight positional arguments, the rest are passed by name, so they bind by
                // parameter name rather than by position.
                var servicoSolicitacao = new lms.aplicacao.Servicos.Solicitacoes.ServicoSolicitacao(unidadeDeTrabalho, repositorioSolicitacao, repositorioMatriculaCursoPresencial, repositorioCursoPresencial, servicoUsuario, servicoAluno, servicoUsuarioConta, servicoCursoAcaoHistorico,
                    repositorioCursoPresencialHistoricoCancelamento: repositorioCursoPresencialHistoricoCancelamento, repositorioUsuario: repositorioUsuario, repositorioTurmaPresencialListaDeEspera: repositorioTurmaPresencialListaDeEspera, servicoTrilha: servicoTrilha,
                    servicoIdioma: servicoIdioma, servicoSurvey: servicoSurvey, repositorioAulaPresencial: repositorioAulaPresencial, repositorioCursosPatLevantamento: repositorioCursosPatLevantamento);

                // The presence importer wraps a ServicoCursoPresencial that is created inline and
                // kept nowhere else. servicoSolicitacao and servicoAlunoAgenda go both into that
                // inner service and to the importer itself, so both levels share the same
                // instances.
                var servicoImportarPresencasCursoPresencial = new ServicoImportarPresencasCursoPresencial(new ServicoCursoPresencial(unidadeDeTrabalho,
                                                                                                   repositorioCursoPresencial, repositorioAluno, repositorioUsuario, repositorioProfessor,
                                                                                                   repositorioTutor, repositorioCategoriaUnica, repositorioGap, servicoGap,
                                                                                                   repositorioCursoOrigem, repositorioPublicoAlvo, repositorioResponsavelCurso,
                                                                                                   repositorioSolicitacao, repositorioCursoOnlineAluno, repositorioGlobalizationResources,
                                                                                                   repositorioCursoAvaliacaoResposta, repositorioAlunoAgenda, repositorioAgenda,
                                                                                                   repositorioHistoricoImportacaoCurso, repositorioTurmaPresencial, servicoIdioma,
                                                                                                   servicoCurso, servicoInstituicao, servicoExportacaoExcel, null, servicoComunicadosLms, servicoSubTrilha,
                                                                                                   servicoCursoAcaoHistorico, servicoGrupoUsuario, servicoAuditoria, servicoLMS,
                                                                                                   repositorioPessoaExterna, repositorioImportacaoUsuarioLog, repositorioMatriculaCursoPresencial, repositorioGrupoAcesso, servicoMoedaCustoGanho,
                                                                                                   servicoSolicitacao, servicoHistoricoConfiguracaoCertificadoCurso, repositorioImportacaoUsuarioCurso,
                                                                                                   null, servicoDeCursoBase, servicoDeFornecedor, servicoTipoTreinamento, servicoTreinamentoSegurancaTrabalho,
                                                                                                   repositorioCursoIndicadoPara, servicoIntegracaoW3AcervoPDIEspecialidade, servicoPublicoAlvo, servicoAlunoAgenda, repositorioAulaPresencial, repositorioMatriculaAulaPresencial, _servicoTarefasInformacoes),
                                                                                                   servicoSolicitacao, servicoAlunoAgenda, repositorioGlobalizationResources, servicoIdioma);

                // The CMS stores below mostly build on repositorioConteudo. They exist to assemble
                // ServicoCMS, whose only consumer here is the portfolio report service.
                var repositorioConteudoBaseCategoriaUnica = new RepositorioConteudoBaseCategoriaUnica(unidadeDeTrabalho);
                var repositorioConfiguracoesHome = new RepositorioConfiguracoesHome(unidadeDeTrabalho);
                var repositorioLink = new RepositorioLink(unidadeDeTrabalho, repositorioConteudo);
                var repositorioVideo = new RepositorioVideo(unidadeDeTrabalho, repositorioConteudo);
                var repositorioAudio = new RepositorioAudio(unidadeDeTrabalho, repositorioConteudo);
                var repositorioArtigo = new RepositorioArtigo(unidadeDeTrabalho, repositorioConteudo);
                var repositorioGaleriaDeFotos = new RepositorioGaleriaDeFotos(unidadeDeTrabalho, repositorioConteudo);
                var repositorioGaleriaDeFotosItem = new RepositorioGaleriaDeFotosItem(unidadeDeTrabalho);
                var repositorioConteudoAluno = new RepositorioConteudoAluno(unidadeDeTrabalho);
                // A second RepositorioLancamentoHistorico on the same unit of work, separate from
                // the one ServicoCursoAcaoHistorico received. ServicoInformacoesConteudo is its
                // only consumer.
                var repositorioLancamentoMilhasUsuario = new RepositorioLancamentoHistorico(unidadeDeTrabalho);
                var repositorioResponsavelConteudo = new RepositorioResponsavelConteudo(unidadeDeTrabalho);
                var servicoInformacoesConteudo = new ServicoInformacoesConteudo(repositorioConteudo, repositorioLancamentoMilhasUsuario, repositorioConteudoAluno);
                var servicoArquivosCms = new ServicoArquivosCms(servicoImagem, servicoIdioma);

                // ServicoGaleriaDeFotos takes servicoGap, servicoPublicoAlvo and the cost-and-gain
                // service among others, with several null slots. ServicoCMS takes it next.
                var servicoGaleriaDeFotos = new ServicoGaleriaDeFotos(unidadeDeTrabalho, repositorioGaleriaDeFotos, repositorioIdioma,
                                                                      repositorioUsuario, servicoMoedaCustoGanho, null, null, null, servicoArquivosCms,
                                                                      repositorioGaleriaDeFotosItem, servicoImagem, servicoIdioma, null, null,
                                                                      servicoGap, repositorioCategoriaUnica, servicoPublicoAlvo, repositorioResponsavelConteudo);
                // ServicoCMS takes a ServicoConfiguracoesHome created inline, plus ServicoLMS. The
                // whole LMS graph above therefore has to exist before the CMS graph can be
                // finished.
                var servicoCMS = new ServicoCMS(new ServicoConfiguracoesHome(unidadeDeTrabalho, repositorioConfiguracoesHome, repositorioPublicoAlvo, servicoAuditoria),
                                                unidadeDeTrabalho, repositorioConteudo, repositorioLink, repositorioArquivo, repositorioArtigo, repositorioVideo,
                                                repositorioUsuario, servicoLMS, servicoArquivosCms, repositorioCategoriaUnica, servicoAuditoria, servicoIdioma,
                                                servicoInformacoesConteudo, repositorioAudio, repositorioPublicoAlvo, repositorioConteudoBaseCategoriaUnica, servicoGaleriaDeFotos, repositorioConteudoAluno,
                                                repositorioGaleriaDeFotos, repositorioResponsavelConteudo);

                // The portfolio stores feed ServicoCurriculo, which also reuses servicoEmpresa,
                // repositorioPais and repositorioPosicao from the user section.
                var repositorioCurriculo = new RepositorioCurriculo(unidadeDeTrabalho);
                var repositorioFormacaoAcademicaCurso = new RepositorioFormacaoAcademicaCurso(unidadeDeTrabalho);
                var repositorioFormacaoAcademicaInstituicao = new RepositorioFormacaoAcademicaInstituicao(unidadeDeTrabalho);
                var repositorioFormacaoAcademicaNivel = new RepositorioFormacaoAcademicaNivel(unidadeDeTrabalho);
                var repositorioInstituicaoIdioma = new RepositorioInstituicaoIdioma(unidadeDeTrabalho);
                var repositorioInstituicaoExtracurricular = new RepositorioInstituicaoExtracurricular(unidadeDeTrabalho);
                var repositorioPortifolioAreasInteresse = new RepositorioPortifolioAreasInteresse(unidadeDeTrabalho);
                var repositorioFerramenta = new RepositorioFerramenta(unidadeDeTrabalho);
                var repositorioHobbie = new RepositorioHobbie(unidadeDeTrabalho);
                var repositorioCursoExtracurricular = new RepositorioCursoExtracurricular(unidadeDeTrabalho);
                var repositorioCursoExtracurricularGrupo = new RepositorioCursoExtracurricularGrupo(unidadeDeTrabalho);
                var repositorioPortifolioHistoricoProfissionalEmpresa = new RepositorioPortifolioHistoricoProfissionalEmpresa(unidadeDeTrabalho);
                var repositorioPortifolioHistoricoProfissionalCargo = new RepositorioPortifolioHistoricoProfissionalCargo(unidadeDeTrabalho);
                var repositorioPortifolioDocenciaOcupacao = new RepositorioPortifolioDocenciaOcupacao(unidadeDeTrabalho);
                var repositorioPortifolioPublicoAlvo = new RepositorioPortifolioPublicoAlvoDocencia(unidadeDeTrabalho);
                var repositorioPortifolioProducaoAcademicaPublicacoesTipo = new RepositorioProducaoAcademicaPublicacoesTipo(unidadeDeTrabalho);
                var repositorioPortifolioProducaoAcademicaArea = new RepositorioProducaoAcademicaArea(unidadeDeTrabalho);
                var repositorioCertificacao = new RepositorioCertificacao(unidadeDeTrabalho);
                var servicoHobbie = new ServicoHobbie(repositorioHobbie);
                var servicoPortifolioComunicados = new ServicoPortifolioComunicados();
                var servicoFerramenta = new ServicoFerramenta(repositorioFerramenta);
                var servicoCurriculo = new ServicoCurriculo(unidadeDeTrabalho, repositorioCurriculo, repositorioUsuario, repositorioPais, repositorioFormacaoAcademicaCurso,
                repositorioFormacaoAcademicaInstituicao, repositorioFormacaoAcademicaNivel, repositorioInstituicaoIdioma, repositorioInstituicaoExtracurricular,
                repositorioPortifolioAreasInteresse, repositorioPosicao, null, servicoPortifolioComunicados, servicoFerramenta, servicoEmpresa, repositorioCursoExtracurricular,
                repositorioCursoExtracurricularGrupo, servicoHobbie, repositorioPortifolioHistoricoProfissionalEmpresa, repositorioPortifolioHistoricoProfissionalCargo,
                repositorioPortifolioDocenciaOcupacao, repositorioPortifolioPublicoAlvo, repositorioPortifolioProducaoAcademicaPublicacoesTipo, repositorioPortifolioProducaoAcademicaArea, repositorioCertificacao);
                var servicoInstituicaoExtracurricular = new ServicoInstituicaoExtracurricular(repositorioInstituicaoExtracurricular);
                var servicoCursoExtracurricular = new ServicoCursoExtracurricular(repositorioCursoExtracurricular, unidadeDeTrabalho, servicoInstituicaoExtracurricular);
                // The portfolio PDF exporter wraps ServicoRelatorioPortfolio, which draws on
                // users, curriculum, LMS, CMS and extracurricular courses. Among the report tasks,
                // only this one is built from objects of the import section. It goes to the report
                // runner as its second-to-last argument.
                var tarefaExportarPdfPortfolio = new ServicoExportarPdfPortfolio(new ServicoRelatorioPortfolio(servicoUsuario, servicoCurriculo, servicoIdioma, servicoAluno, servicoConfiguracao, servicoCMS, servicoLMS, servicoCursoExtracurricular, repositorioGlobalizationResources));
                
                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorPresencaCursoPresencial", this.idTarefaEmExecucao);
                // The presence and agenda processors both wrap the same
                // ServicoImportarPresencasCursoPresencial instance that the import runner also
                // receives directly.
                var processadorPresencaCursoPresencial = new ProcessadorPresencaCursoPresencial(servicoImportarPresencasCursoPresencial, servicoMoedaMovimentacao);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorCursoPresencial", this.idTarefaEmExecucao);
                var processadorCursoPresencial = new ProcessadorCursoPresencial();

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ProcessadorAgendaCursoPresencial", this.idTarefaEmExecucao);
                var processadorAgendaCursoPresencial = new ProcessadorAgendaCursoPresencial(servicoImportarPresencasCursoPresencial);

                LogAplicacao.ArmazenarLog(" Inicio dos serviços ServicoDeImportacao", this.idTarefaEmExecucao);
                // ServicoDeImportacao receives the ten processors in its constructor's parameter
                // order, which differs from the order they were built in.
                var servicoDeImportacao = new ServicoDeImportacao(processadorCursoOnline, processadorParticipacaoCursoOnline,
                    processadorPresencaCursoPresencial, processadorConteudo, processadorConteudoUser, processadorParticipacaoConteudo,
                    processadorMoedas, processadorAgendaCursoPresencial, processadorCursoPresencial, processadorPerfilOrcamento);

                LogAplicacao.ArmazenarLog("4-Injeção de Dependência encerrada", this.idTarefaEmExecucao);
                // Only IMPORTACAO selects the import runner. Every other TipoDaTarefa member falls
                // through to the report runner.
                if (Enumeradores.TipoDaTarefa.IMPORTACAO == tipoDaTarefa)
                {
                    LogAplicacao.ArmazenarLog("5-Foi criada uma instancia da execucao de importacao", this.idTarefaEmExecucao);
                    // The import runner gets the processor-driven import service, the shared blob
                    // service and the presence importer. None of the report exporters are passed
                    // to it.
                    return new ExecucaoDeImportacoes(servicoDeImportacao, servicoAzureBlob, servicoImportarPresencasCursoPresencial);
                }

                LogAplicacao.ArmazenarLog("5-Foi criada uma instancia da execucao de relatorio", this.idTarefaEmExecucao);
                // The report runner receives each tarefa exporter built above, positionally,
                // together with the blob service and the task-information service. The presencial
                // slot holds whichever implementation the setting selected.
                return new ExecucaoDeRelatorios(tarefaExportarBaseTeste, tarefaExportarBaseUsuarios, tarefaExportarDelegacao,
                    tarefaExportarCursoPresencial, tarefaExportarCursoOnline, tarefaExportarParticipacao, tarefaExportarInvestimento,
                    tarefaExportarTreinamentoTecnico, tarefaExportarTrilhaConsolidada, tarefaExportarTrilhaDetalhada, tarefaExportarTrilhaSolicitacao, tarefaExportarTrilhaMandatoria,
                    tarefaExportarScript, tarefaExportarResgateCupons, servicoAzureBlob, tarefaExportarCursoOnlineSimplificado, tarefaExportarParticipacaoConteudoCMS,
                    tarefaExportarRelatorioLevantamentoNecessidade, tarefaExportarRelatorioPrevistoRealizado, tarefaExportarRelPlanoTreinamentos, tarefaExportarFluxoDeAprovacaoPresencial, tarefaExportarRelVinculosConteudos, tarefaExportarRelPublicoAlvo, tarefaExportarPdfPortfolio, _servicoTarefasInformacoes);
            }
        }

        /// <summary>
        /// Reads the setting named EhParaUsarServicoRelPresencialNovo through
        /// repositorioConfiguracao. When no configuration comes back, the string "false" is
        /// converted, so the older exporter is chosen. A Valor of "True", for example, selects the
        /// newer one.
        /// </summary>
        private static bool EhParaUsarServicoRelPresencialNovo(RepositorioConfiguracao repositorioConfig)
        {
            var config = repositorioConfig.ObterConfiguracao("EhParaUsarServicoRelPresencialNovo");
            // For text, Convert.ToBoolean accepts "true" or "false" in any letter case, with
            // surrounding whitespace, and returns false for a null string. Any other text, such as
            // "1", throws FormatException, which escapes ObterInstancia before a runner is
            // returned.
            return Convert.ToBoolean(config == null ? "false" : config.Valor);
        }

        /// <summary>
        /// Any object from the graph that is used after this call shares a disposed unit of work.
        /// Before ObterInstancia the field is null, so the call does nothing.
        /// </summary>
        public void Dispose()
        {
            unidadeDeTrabalho?.Dispose();
        }
    }
}
