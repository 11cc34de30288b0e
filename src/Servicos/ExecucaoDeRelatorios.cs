/*
 * Turns a queued report task into a stored file. Gerar reads the task's operation type and
 * deserializes its Parametros string into the filter type that operation expects. It passes that
 * filter, plus the task's user and language ids where needed, to the matching injected exporter,
 * uploads the returned bytes through the blob service and returns the stored file name. All
 * exporters arrive through the constructor and are held read-only, and the blob service is the one
 * dependency every Gerar branch shares. The remaining public methods are diagnostics that each
 * exercise one dependency and turn any exception into a failure object instead of letting it
 * escape.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using br.ixvanor.produto.lms.contrato.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelPublicoAlvo;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using Newtonsoft.Json;
using NHibernate.Util;
using System;

namespace br.ixvanor.produto.geradorderelatorios.Servicos
{
    /// <summary>
    /// Acts as a dispatcher with no mutable state of its own: every field is assigned once in the
    /// constructor and never reassigned, so successive tasks run through the same instance differ
    /// only by the TarefasInformacaoDTO passed in.
    /// </summary>
    public class ExecucaoDeRelatorios : IExecucaoDeTarefas
    {
        /// <summary>
        /// Used only by TesteGeracaoDeArquivo; no Gerar branch reads it.
        /// </summary>
        private readonly IExportarBaseTeste _exportarBaseTeste;
        private readonly IExportarBaseUsuario _exportarBaseUsuario;
        private readonly IExportarDelegacao _exportarDelegacao;
        private readonly IExportarCursoPresencial _exportarCursoPresencial;
        private readonly IExportarCursoOnline _exportarCursoOnline;
        private readonly IExportarParticipacao _exportarParticipacao;
        private readonly IExportarInvestimento _exportarInvestimento;
        private readonly IExportarTreinamentoTecnico _exportarTreinamentoTecnico;
        private readonly IExportarTrilhaConsolidada _exportarTrilhaConsolidada;
        private readonly IExportarTrilhaDetalhada _exportarTrilhaDetalhada;
        private readonly IExportarTrilhaSolicitacao _exportarTrilhaSolicitacao;
        private readonly IExportarTrilhaMandatoria _exportarTrilhaMandatoria;
        private readonly IExportarScript _exportarScript;
        private readonly IExportarResgateCupons _exportarResgateCupons;
        /// <summary>
        /// Shared by every Gerar branch and by all diagnostic methods except TesteGeracaoDeArquivo;
        /// its upload results supply the file name that Gerar returns.
        /// </summary>
        private readonly IServicoAzureBlob _servicoAzureBlob;
        private readonly IExportarCursoOnlineSimplificado _exportarCursoOnlineSimplificado;
        private readonly IExportarParticipacaoConteudoCMS _exportarParticipacaoConteudoCMS;
        /// <summary>
        /// The fields from here down are the exporters for the newer report types; each is read by
        /// exactly one Gerar case.
        /// </summary>
        private readonly IServicoExportarRelatorioLevantamentoNecessidade _servicoExportarRelatorioLevantamentoNecessidade;
        private readonly IServicoExportarRelatorioPrevistoRealizado _servicoExportarRelatorioPrevistoRealizado;
        private readonly IServicoExportarRelPlanoTreinamento _servicoExportarRelPlanoTreinamento;
        private readonly IServicoExportarFluxoDeAprovacaoPresencial _servicoExportarFluxoDeAprovacaoPresencial;
        private readonly IServicoExportarRelVinculosConteudos _exportarVinculosConteudos;
        private readonly IServicoExportarRelPublicoAlvo _servicoExportarRelPublicoAlvo;
        private readonly IServicoExportarPdfPortfolio _servicoExportarPdfPortfolio;
        /// <summary>
        /// Read only in the CursosOnline branch, where it attaches the separately uploaded block
        /// files to the task identified by parametros.Id.
        /// </summary>
        private readonly IServicoTarefasInformacao _servicoTarefasInformacao;

        /// <summary>
        /// Stores each dependency exactly as given, with no null checks. A null argument therefore
        /// fails only when the Gerar case or diagnostic that uses it runs, not at construction.
        /// </summary>
        public ExecucaoDeRelatorios(IExportarBaseTeste exportarBaseTeste, IExportarBaseUsuario exportarBaseUsuarios
            , IExportarDelegacao exportarDelegacao, IExportarCursoPresencial exportarCursoPresencial
            , IExportarCursoOnline exportarCursoOnline, IExportarParticipacao exportarParticipacoes
            , IExportarInvestimento exportarInvestimento, IExportarTreinamentoTecnico exportarTreinamentoTecnico
            , IExportarTrilhaConsolidada exportarTrilhaConsolidada, IExportarTrilhaDetalhada exportarTrilhaDetalhada
            , IExportarTrilhaSolicitacao exportarTrilhaSolicitacao, IExportarTrilhaMandatoria exportarTrilhaMandatoria
            , IExportarScript exportarScript, IExportarResgateCupons exportarResgateCupons
            , IServicoAzureBlob servicoAzureBlob, IExportarCursoOnlineSimplificado exportarCursoOnlineSimplificado
            , IExportarParticipacaoConteudoCMS exportarParticipacaoConteudoCMS
            , IServicoExportarRelatorioLevantamentoNecessidade servicoExportarRelatorioLevantamentoNecessidade
            , IServicoExportarRelatorioPrevistoRealizado servicoExportarRelatorioPrevistoRealizado
            , IServicoExportarRelPlanoTreinamento servicoExportarRelPlanoTreinamento
            , IServicoExportarFluxoDeAprovacaoPresencial servicoExportarFluxoDeAprovacaoPresencial
            , IServicoExportarRelVinculosConteudos exportarVinculosConteudos
            , IServicoExportarRelPublicoAlvo servicoExportarRelPublicoAlvo
            , IServicoExportarPdfPortfolio servicoExportarPdfPortfolio
            , IServicoTarefasInformacao servicoTarefasInformacao)
        {
            _exportarBaseTeste = exportarBaseTeste;
            _exportarBaseUsuario = exportarBaseUsuarios;
            _exportarDelegacao = exportarDelegacao;
            _exportarCursoPresencial = exportarCursoPresencial;
            _exportarCursoOnline = exportarCursoOnline;
            _exportarParticipacao = exportarParticipacoes;
            _exportarInvestimento = exportarInvestimento;
            _exportarTreinamentoTecnico = exportarTreinamentoTecnico;
            _exportarTrilhaConsolidada = exportarTrilhaConsolidada;
            _exportarTrilhaDetalhada = exportarTrilhaDetalhada;
            _exportarTrilhaSolicitacao = exportarTrilhaSolicitacao;
            _exportarTrilhaMandatoria = exportarTrilhaMandatoria;
            _exportarScript = exportarScript;
            _exportarResgateCupons = exportarResgateCupons;
            _servicoAzureBlob = servicoAzureBlob;
            _exportarCursoOnlineSimplificado = exportarCursoOnlineSimplificado;
            _exportarParticipacaoConteudoCMS = exportarParticipacaoConteudoCMS;
            _servicoExportarRelatorioLevantamentoNecessidade = servicoExportarRelatorioLevantamentoNecessidade;
            _servicoExportarRelatorioPrevistoRealizado = servicoExportarRelatorioPrevistoRealizado;
            _servicoExportarRelPlanoTreinamento = servicoExportarRelPlanoTreinamento;
            _servicoExportarFluxoDeAprovacaoPresencial = servicoExportarFluxoDeAprovacaoPresencial;
            _exportarVinculosConteudos = exportarVinculosConteudos;
            _servicoExportarRelPublicoAlvo = servicoExportarRelPublicoAlvo;            
            _servicoExportarPdfPortfolio = servicoExportarPdfPortfolio;
            _servicoTarefasInformacao = servicoTarefasInformacao;
        }

        /// <summary>
        /// Runs one report task end to end and returns the stored file name. Exceptions from
        /// deserialization, the exporter or the upload are not caught here and propagate to the
        /// caller. For an online-course export split into blocks, the result is string.Empty and
        /// the files are instead recorded against the task.
        /// </summary>
        public string Gerar(TarefasInformacaoDTO parametros)
        {
            // Every case either assigns this or throws, which lets the compiler accept the single
            // return at the end.
            string nomeDoArquivo;
            switch (parametros.TipoDeOperacao)
            {
                case Enumeradores.TipoDeOperacao.RelatorioBaseUsuarios:
                    // For most cases Parametros is a JSON document shaped like the case's filter
                    // DTO. If the JSON is the literal null, Json.NET returns null and that null is
                    // passed straight to the exporter.
                    FiltrosRelatorioBaseUsuariosDTO filtroBaseUsuario = JsonConvert.DeserializeObject<FiltrosRelatorioBaseUsuariosDTO>(parametros.Parametros);
                    // The base-users exporter takes the user id before the language id; argument
                    // order differs between exporters, so check each signature when adding a case.
                    var arquivo = _exportarBaseUsuario.Exportar(filtroBaseUsuario, parametros.IdUsuario,parametros.IdIdioma);
                    // Most cases upload a single byte array and hard-code the ".xlsx" extension;
                    // only the analytic, online-course and portfolio cases take a different path
                    // or extension.
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(arquivo, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioDelegacao:
                    FiltrosRelatorioDelegacaoDTO filtroDelegacao = JsonConvert.DeserializeObject<FiltrosRelatorioDelegacaoDTO>(parametros.Parametros);
                    var delegacao = _exportarDelegacao.Exportar(filtroDelegacao, parametros.IdUsuario, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(delegacao, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioAnalitico:
                    // Uses the filter type from the core domain namespace, fully qualified so it
                    // is not confused with any same-named type from the imported namespaces.
                    core.dominio.DTO.FiltrosRelatorioAnaliticoDTO filtroPlanoLancamento = JsonConvert.DeserializeObject<core.dominio.DTO.FiltrosRelatorioAnaliticoDTO>(parametros.Parametros);
                    // Unlike the other cases, the service and repository are built here on every
                    // call rather than injected, so each analytic report gets fresh instances.
                    var retorno = new ServicoRelatorioAnalitico(new RepositorioRelatorioAnalitico()).GereRelatorio(filtroPlanoLancamento);
                    AzureUpload resultadoUpload;
                    // A result with at least one block is uploaded through the block-wise method;
                    // a null or empty block list falls back to the single Dados array. Both paths
                    // use the extension carried by the result instead of a fixed ".xlsx".
                    if (retorno.DadosEmBlocos != null && retorno.DadosEmBlocos.Any())
                    {
                        resultadoUpload = _servicoAzureBlob.SalvarArquivoEmBlocosBlobAzure(retorno.DadosEmBlocos, retorno.Extensao);
                    }
                    else
                    {
                        resultadoUpload = _servicoAzureBlob.SalvarArquivoBlobAzure(retorno.Dados, retorno.Extensao);
                    }
                    nomeDoArquivo = resultadoUpload.NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.CursosPresencial:
                    FiltrosRelatorioCursosDTO filtroCursosP = JsonConvert.DeserializeObject<FiltrosRelatorioCursosDTO>(parametros.Parametros);
                    // Enum.GetName converts the task's numeric content type into its
                    // TipoDeConteudo member name, and the exporter receives that string. An
                    // undefined value yields null.
                    var cursosP = _exportarCursoPresencial.Exportar(filtroCursosP, Enum.GetName(typeof(Enumeradores.TipoDeConteudo), parametros.TipoDeConteudo), parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(cursosP, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.CursosOnline:
                    FiltrosRelatorioCursosDTO filtroCursosO = JsonConvert.DeserializeObject<FiltrosRelatorioCursosDTO>(parametros.Parametros);
                    string extensao;
                    // The extension returned in extensao is not used here; the upload below takes
                    // it from the result.
                    var cursosO = _exportarCursoOnline.Exportar(filtroCursosO, Enum.GetName(typeof(Enumeradores.TipoDeConteudo), parametros.TipoDeConteudo), parametros.IdIdioma, out extensao);
                    // Blocks mean the export was split into several files. Each one is uploaded
                    // and linked to the task instead of being returned as one name.
                    if (cursosO.DadosEmBlocos != null && cursosO.DadosEmBlocos.Any())
                    {
                        // The upload returns a collection describing the stored files. It must be
                        // registered against the task with AdicionarItens before Gerar returns,
                        // because the returned name is empty.
                        var arquivos = _servicoAzureBlob.LerArquivosEEnviarParaAzure(cursosO.DadosEmBlocos);
                        _servicoTarefasInformacao.AdicionarItens(parametros.Id, arquivos);
                        // string.Empty signals to the caller that the outputs are listed among the
                        // task's items rather than named in the return value.
                        nomeDoArquivo = string.Empty;
                    }
                    else
                    {
                        nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(cursosO.Dados, cursosO.Extensao).NomeDoArquivo;
                    }                    
                    break;
                case Enumeradores.TipoDeOperacao.FluxoDeAprovacaoPresencial:
                    // Reuses the course filter type FiltrosRelatorioCursosDTO, so the
                    // approval-flow report accepts the same JSON shape as the classroom and online
                    // course reports.
                    var filtroFluxoDeAprovacao = JsonConvert.DeserializeObject<FiltrosRelatorioCursosDTO>(parametros.Parametros);
                    var fluxoDeAprovacao = _servicoExportarFluxoDeAprovacaoPresencial.ExportarRelatorio(filtroFluxoDeAprovacao, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(fluxoDeAprovacao, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.Participacoes:
                    // Participations and investments both read
                    // FiltrosRelatorioHorasParticipacoesDTO. The participation exporter also
                    // receives the content-type name and takes the language id before the user id.
                    FiltrosRelatorioHorasParticipacoesDTO filtroParticipacao = JsonConvert.DeserializeObject<FiltrosRelatorioHorasParticipacoesDTO>(parametros.Parametros);
                    var participacoes = _exportarParticipacao.Exportar(filtroParticipacao, Enum.GetName(typeof(Enumeradores.TipoDeConteudo), parametros.TipoDeConteudo), parametros.IdIdioma, parametros.IdUsuario);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(participacoes, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.Investimentos:
                    // Same filter type as the participation case, but the investment exporter
                    // takes the user id first and no content type.
                    FiltrosRelatorioHorasParticipacoesDTO filtroInvestimento = JsonConvert.DeserializeObject<FiltrosRelatorioHorasParticipacoesDTO>(parametros.Parametros);
                    var investimento = _exportarInvestimento.Exportar(filtroInvestimento, parametros.IdUsuario, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(investimento, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.TreinamentoTecnico:
                    FiltroRelatorioCursoExtraDTO filtroTreinamentoTecnico = JsonConvert.DeserializeObject<FiltroRelatorioCursoExtraDTO>(parametros.Parametros);
                    var treinamentoTecnico = _exportarTreinamentoTecnico.Exportar(filtroTreinamentoTecnico, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(treinamentoTecnico, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.TrilhasConsolidado:
                    // The consolidated, detailed and mandatory learning-path cases all deserialize
                    // FiltroRelatorioTrilhasDTO. Only the mandatory exporter also receives the
                    // content-type name.
                    FiltroRelatorioTrilhasDTO filtroTrilhasConsolidado = JsonConvert.DeserializeObject<FiltroRelatorioTrilhasDTO>(parametros.Parametros);
                    var trilhasConsolidado = _exportarTrilhaConsolidada.Exportar(filtroTrilhasConsolidado, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(trilhasConsolidado, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.TrilhasDetalhado:
                    FiltroRelatorioTrilhasDTO filtroTrilhasDetalhado = JsonConvert.DeserializeObject<FiltroRelatorioTrilhasDTO>(parametros.Parametros);
                    var trilhasDetalhado = _exportarTrilhaDetalhada.Exportar(filtroTrilhasDetalhado, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(trilhasDetalhado, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.SolicitacoesTrilhas:
                    // Path requests have their own filter type, distinct from the one shared by
                    // the other learning-path reports.
                    FiltroRelatorioSolicitacoesTrilhasDTO filtroSolicitacoesTrilhas = JsonConvert.DeserializeObject<FiltroRelatorioSolicitacoesTrilhasDTO>(parametros.Parametros);
                    var solicitacoesTrilhas = _exportarTrilhaSolicitacao.Exportar(filtroSolicitacoesTrilhas, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(solicitacoesTrilhas, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.TrilhasMandatorias:
                    FiltroRelatorioTrilhasDTO filtroTrilhasMandatorias = JsonConvert.DeserializeObject<FiltroRelatorioTrilhasDTO>(parametros.Parametros);
                    var trilhasMandatorias = _exportarTrilhaMandatoria.Exportar(filtroTrilhasMandatorias, Enum.GetName(typeof(Enumeradores.TipoDeConteudo), parametros.TipoDeConteudo), parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(trilhasMandatorias, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.ScriptPersonalizado:
                    // Here Parametros is not JSON but a plain integer string; int.Parse throws
                    // FormatException for anything non-numeric and OverflowException outside the
                    // Int32 range. For example, "42" passes 42 to the script exporter along with
                    // the user id.
                    var scriptPersonalizado = _exportarScript.Exportar(int.Parse(parametros.Parametros), parametros.IdUsuario);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(scriptPersonalizado, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.ResgateCupons:
                    FiltrosRelatorioResgateCuponsDTO filtroResgateCupons = JsonConvert.DeserializeObject<FiltrosRelatorioResgateCuponsDTO>(parametros.Parametros);
                    var resgateCupons = _exportarResgateCupons.Exportar(filtroResgateCupons, parametros.IdUsuario, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(resgateCupons, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioCursosOnlineSimplificado:
                    var filtroCursosOnlineSimplificado = JsonConvert.DeserializeObject<FiltrosRelatorioCursoOnlineSimplificadoDTO>(parametros.Parametros);
                    // The simplified online-course report always comes back as one array and is
                    // uploaded as ".xlsx", with no block handling like the full CursosOnline case.
                    var cursosOnlineSimplificado = _exportarCursoOnlineSimplificado.Exportar(filtroCursosOnlineSimplificado, parametros.IdUsuario, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(cursosOnlineSimplificado, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioConteudoCMS:
                    FiltrosRelatorioHistoricoCmsDTO filtroHistoricoCMs = JsonConvert.DeserializeObject<FiltrosRelatorioHistoricoCmsDTO>(parametros.Parametros);
                    var participacoesCMS = _exportarParticipacaoConteudoCMS.Exportar(filtroHistoricoCMs, parametros.IdUsuario, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(participacoesCMS, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioLevantamentoNecessidade:
                    FiltroRelatorioLevantamentoNecessidadeDTO parametrosRelatorioLevantamentoNecessidade = JsonConvert.DeserializeObject<FiltroRelatorioLevantamentoNecessidadeDTO>(parametros.Parametros);
                    // This service takes the user and language ids first and the filter last, the
                    // reverse of most exporters.
                    var retornoRelatorio = _servicoExportarRelatorioLevantamentoNecessidade.Exportar(parametros.IdUsuario, parametros.IdIdioma, parametrosRelatorioLevantamentoNecessidade);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(retornoRelatorio, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioPrevistoRealizado:
                    FiltroRelatorioPrevistoRealizadoDTO parametrosRelatorioPrevistoRealizado = JsonConvert.DeserializeObject<FiltroRelatorioPrevistoRealizadoDTO>(parametros.Parametros);
                    // The planned-versus-actual exporter receives the filter and user id only; the
                    // task's IdIdioma is not passed.
                    var retornoRelatorioPrevistoRealizado = _servicoExportarRelatorioPrevistoRealizado.Exportar(parametrosRelatorioPrevistoRealizado, parametros.IdUsuario);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(retornoRelatorioPrevistoRealizado, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioPlanoTreinamento:
                    // The training-plan parameters are a value-object type rather than a filter
                    // DTO, but they still come from the same JSON string.
                    ParametrosRelPlanoTreinametos parametrosRelPlanoTreinametos = JsonConvert.DeserializeObject<ParametrosRelPlanoTreinametos>(parametros.Parametros);
                    var retornoRelatorioPlanoTreinamento = _servicoExportarRelPlanoTreinamento.Exportar(parametrosRelPlanoTreinametos, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(retornoRelatorioPlanoTreinamento, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioVinculoConteudos:
                    var filtroVinculoConteudos = JsonConvert.DeserializeObject<FiltrosRelatorioVinculosCursosConteudoDTO>(parametros.Parametros);
                    // The content-links exporter receives only the filter and language id, so the
                    // report does not depend on the requesting user.
                    var arquivoGerado = _exportarVinculosConteudos.Exportar(filtroVinculoConteudos, parametros.IdIdioma);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(arquivoGerado, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioPublicoAlvo:
                    var filtroPublicoAlvo = JsonConvert.DeserializeObject<FiltrosRelatorioPublicoAlvoDTO>(parametros.Parametros);
                    // The target-audience exporter takes the language id before the user id.
                    var arquivoPublicoAlvo = _servicoExportarRelPublicoAlvo.Exportar(filtroPublicoAlvo, parametros.IdIdioma, parametros.IdUsuario);
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(arquivoPublicoAlvo, ".xlsx").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.RelatorioPortfolioPdf:
                    // The portfolio filter type is fully qualified from its own namespace, and its
                    // fields drive the export.
                    var filtroRelatorioPortfolioPdf = JsonConvert.DeserializeObject<lms.dominio.DTO.Relatorios.RelatorioPortfolioPdf.FiltrosRelatorioPortfolioPdf>(parametros.Parametros);
                    // The user, language and photo all come from the deserialized filter, not from
                    // parametros.IdUsuario or parametros.IdIdioma, so the portfolio can describe a
                    // user other than the one who queued the task.
                    var arquivoPortfolioPdf = _servicoExportarPdfPortfolio.ExportarPdf(filtroRelatorioPortfolioPdf.IdUsuario, filtroRelatorioPortfolioPdf.IdIdioma, filtroRelatorioPortfolioPdf.FotoUsuario);
                    // The only case that stores its output with a ".pdf" extension.
                    nomeDoArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(arquivoPortfolioPdf, ".pdf").NomeDoArquivo;
                    break;
                default:
                    // Any operation type without a case, including values added to the enum later,
                    // ends the task with an exception whose message includes the unmatched type.
                    throw new Exception(string.Format("Recurso não encontrado {0}", parametros.TipoDeOperacao));
            }
            // Holds the name reported by the upload, or string.Empty for a block-split
            // online-course export.
            return nomeDoArquivo;
        }

        /// <summary>
        /// Checks that the test exporter can produce a file. The result has Sucesso, Mensagem and
        /// Arquivo on both success and failure, so a caller can read the same properties either
        /// way.
        /// </summary>
        public object TesteGeracaoDeArquivo()
        {
            try
            {
                // Success carries the generated bytes in Arquivo with the message "OK".
                return new
                {
                    Sucesso = true,
                    Mensagem = "OK",
                    Arquivo = _exportarBaseTeste.Exportar()
                };
            }
            catch (Exception ex)
            {
                // Any exception becomes Sucesso false with the exception's message, and Arquivo is
                // a zero-length array rather than null.
                return new
                {
                    Sucesso = false,
                    Mensagem = ex.Message,
                    Arquivo = new byte[0]
                };
            }
        }

        /// <summary>
        /// Checks access to the storage container for the given client. Whatever
        /// TestarContainerCliente does, only a thrown exception counts as failure here.
        /// </summary>
        public object TesteServicoAzure(string cliente)
        {
            try
            {
                // Any return value from this call is ignored; completing without throwing is what
                // produces Sucesso true.
                _servicoAzureBlob.TestarContainerCliente(cliente);
                return new
                {
                    Sucesso = true,
                    Mensagem = "OK"
                };
            }
            catch (Exception ex)
            {
                // Carries only the top-level exception message; inner exceptions and stack traces
                // are not included.
                return new
                {
                    Sucesso = false,
                    Mensagem = ex.Message
                };
            }
        }

        /// <summary>
        /// Uploads caller-supplied bytes with the given extension through the same method Gerar
        /// uses for single-file reports. The upload is real, not simulated.
        /// </summary>
        public object TesteDeUpload(byte[] arquivo, string extensao)
        {
            try
            {
                AzureUpload resultado = _servicoAzureBlob.SalvarArquivoBlobAzure(arquivo, extensao);
                // Copies Sucesso, Mensagem and NomeDoArquivo from the upload result, so a failure
                // reported by the blob service without throwing also comes back as Sucesso false.
                return new
                {
                    resultado.Sucesso,
                    resultado.Mensagem,
                    resultado.NomeDoArquivo
                };
            }
            catch (Exception ex)
            {
                // A thrown exception gives the same three property names, with NomeDoArquivo
                // empty.
                return new
                {
                    Sucesso = false,
                    Mensagem = ex.Message,
                    NomeDoArquivo = string.Empty
                };
            }
        }

        /// <summary>
        /// Asks the blob service for a download link for the given id and returns its Sucesso,
        /// Mensagem and UrlDownload.
        /// </summary>
        public object TesteDeLink(string id)
        {
            try
            {
                // The id is passed through unchanged; this method does not validate or reshape it.
                AzureDownload arquivo = _servicoAzureBlob.ObtenhaLinkDeArquivoBlobAzure(id);
                return new
                {
                    arquivo.Sucesso,
                    arquivo.Mensagem,
                    arquivo.UrlDownload
                };
            }
            catch (Exception ex)
            {
                // On exception the failure shape keeps UrlDownload, set to empty, so the
                // properties match the success case.
                return new
                {
                    Sucesso = false,
                    Mensagem = ex.Message,
                    UrlDownload = string.Empty
                };
            }
        }

        /// <summary>
        /// Reports the configured storage endpoint. If reading it throws, the failure shape carries
        /// an empty EndPoint.
        /// </summary>
        public object VerificaEndpointConfigurado()
        {
            // The endpoint is read inside the anonymous object initializer, so an exception from
            // RetornaEndPoint occurs before any success object is built and goes straight to the
            // catch.
            try
            {
                return new
                {
                    Sucesso = true,
                    Mensagem = "OK",
                    EndPoint = _servicoAzureBlob.RetornaEndPoint()
                };
            }
            catch (Exception ex)
            {
                // Failure keeps the Sucesso, Mensagem and EndPoint property names, like the other
                // diagnostic methods.
                return new
                {
                    Sucesso = false,
                    Mensagem = ex.Message,
                    EndPoint = string.Empty
                };
            }
        }
    }
}
