/*
 * Runs one queued import task and turns its result into a stored file name. Gerar reads the task's
 * TipoDeOperacao and deserializes the JSON in Parametros into the DTO that operation expects. It
 * hands the relevant templates and ids to one ServicoDeImportacao method, then passes that
 * method's return value to ServicoAzureBlob together with a file extension. The caller gets back
 * the NomeDoArquivo of the saved blob. The web-service attendance case instead calls the
 * attendance service directly and uploads nothing, and an operation type with no branch ends in an
 * exception.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos.Importacao;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.lms.dominio.DTO.Importacao;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using Newtonsoft.Json;
using System;
using br.ixvanor.produto.core.enumerador;

namespace br.ixvanor.produto.geradorderelatorios.Servicos
{
    /// <summary>
    /// The three injected services are held readonly and are shared by every call to Gerar on this
    /// instance.
    /// </summary>
    public class ExecucaoDeImportacoes : IExecucaoDeTarefas
    {
        private readonly ServicoDeImportacao _servicoDeImportacao;
        private readonly ServicoAzureBlob _servicoAzureBlob;
        private readonly IServicoImportarPresencasCursoPresencial _servicoImportarPresencasCursoPresencial;

        public ExecucaoDeImportacoes(ServicoDeImportacao servicoDeImportacao, ServicoAzureBlob servicoAzureBlob, IServicoImportarPresencasCursoPresencial servicoImportarPresencasCursoPresencial)
        {
            _servicoDeImportacao = servicoDeImportacao;
            _servicoAzureBlob = servicoAzureBlob;
            _servicoImportarPresencasCursoPresencial = servicoImportarPresencasCursoPresencial;
        }

        int idCurso;
        /// <summary>
        /// Picks the branch by parametros.TipoDeOperacao and returns the name of the uploaded blob.
        /// Every ServicoDeImportacao call receives parametros.Id, except the presencial attendance
        /// import, which receives the whole parametros object instead.
        /// </summary>
        public string Gerar(TarefasInformacaoDTO parametros)
        {
            // Assigned in every branch that does not throw, which is what lets the final return
            // compile; the web-service branch sets it to an empty string.
            string nomeArquivo;
            switch (parametros.TipoDeOperacao)
            {
                case Enumeradores.TipoDeOperacao.ImportacaoCursoEParticipacao:
                    var paramCursoEParticipacao = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // Course plus participation takes both templates and the NovaRodada flag. Its
                    // result is saved as .zip, while the single-template cases below are saved as
                    // .txt.
                    var pathImportarCursoEParticipacao = _servicoDeImportacao.ExecutarImportacaoCursoEParticipacao(paramCursoEParticipacao.TemplateCurso, paramCursoEParticipacao.TemplateParticipacao, paramCursoEParticipacao.NovaRodada, parametros.Id);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathImportarCursoEParticipacao, ".zip").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoCursoOnlineEParticipacao:
                    var paramCursoOnlineEParticipacao = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // The online variant uses only the participation template and NovaRodada from
                    // the filter, and its result is saved as .txt.
                    var pathImportarCursoOnlineEParticipacao = _servicoDeImportacao.ExecutarImportacaoCursoOnlineParticipacao(paramCursoOnlineEParticipacao.TemplateParticipacao, paramCursoOnlineEParticipacao.NovaRodada, parametros.Id);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathImportarCursoOnlineEParticipacao, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoCursoOnline:
                    var paramCursoOnline = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // Online course import needs only TemplateCurso and the task Id.
                    var pathImportarCursoOnline = _servicoDeImportacao.ExecutarImportacaoCursoOnline(paramCursoOnline.TemplateCurso, parametros.Id);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathImportarCursoOnline, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencial:
                    var paramPresencaCursoPresencial = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // Receives the whole deserialized filter and the task DTO rather than chosen
                    // fields, so any field it reads comes from those two objects.
                    var pathPresencaCursoPresencial = _servicoDeImportacao.ExecutarImportacaoPresencaCursoPresencial(paramPresencaCursoPresencial, parametros);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathPresencaCursoPresencial, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoConteudoObjetoDeAprendizagem:
                    var paramConteudoOa = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // OA content and executed PE content share ExecutarImportacaoConteudo. The
                    // last argument is false here and true in the next case, and that flag is the
                    // only difference between the two calls.
                    var ConteudoOA = _servicoDeImportacao.ExecutarImportacaoConteudo(paramConteudoOa.TemplateConteudo, parametros.Id, parametros.IdUsuario, false);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(ConteudoOA, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoConteudoDePEExecutado:
                    var paramConteudoPE = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    var conteudoPE = _servicoDeImportacao.ExecutarImportacaoConteudo(paramConteudoPE.TemplateConteudo, parametros.Id, parametros.IdUsuario, true);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(conteudoPE, ".txt").NomeDoArquivo;
                    break;
                case Enumeradores.TipoDeOperacao.ImportacaoConteudoObjetoDeAprendizagemParticipantes:
                    var paramOaParticipacao = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // The participation-only content import reads TemplateParticipacaoConteudo
                    // instead of TemplateConteudo.
                    var ParticipacaoOA = _servicoDeImportacao.ExecutarImportacaoConteudoParticipacao(paramOaParticipacao.TemplateParticipacaoConteudo, parametros.Id, parametros.IdUsuario);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(ParticipacaoOA, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoConteudoObjetoDeAprendizagemEParticipantes:
                    var paramConteudoEParticipacaoOa = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // Content plus participation passes both templates and, like course plus
                    // participation, is saved as .zip.
                    var resultadoConteudoEParticipacaoOa = _servicoDeImportacao.ExecutarImportacaoConteudoEParticipacao(paramConteudoEParticipacaoOa.TemplateConteudo, paramConteudoEParticipacaoOa.TemplateParticipacaoConteudo, parametros.Id, parametros.IdUsuario);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(resultadoConteudoEParticipacaoOa, ".zip").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoMoedas:
                    var paramMoedas = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    var pathImportacaoMoedas = _servicoDeImportacao.ExecutarImportacaoMoedas(paramMoedas.TemplateMoedas, parametros.Id);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathImportacaoMoedas, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial:
                    var paramAgendaCursoPresencial = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // Agenda import also takes IdAgenda and EhHistorico from the deserialized
                    // filter, alongside the task's Id and IdUsuario.
                    var pathImportacaoAgendaCursoPresencial = _servicoDeImportacao.ExecutarImportacaoAgendaCursoPresencial(paramAgendaCursoPresencial.TemplateAgendaCursoPresencial, parametros.Id, paramAgendaCursoPresencial.IdAgenda, parametros.IdUsuario, paramAgendaCursoPresencial.EhHistorico);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathImportacaoAgendaCursoPresencial, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoCursoPresencial:
                    var paramImportacaoCursoPresencial = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    var pathImportacaoCursoPresencial = _servicoDeImportacao.ExecutarImportacaoCursoPresencial(paramImportacaoCursoPresencial.TemplateCursoPresencial, parametros.Id);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathImportacaoCursoPresencial, ".txt").NomeDoArquivo;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencialWebService:
                    // This is the only case whose JSON maps to PresencaAlunoDTO instead of
                    // FiltrosImportacaoDTO. RegistrarPresenca is called with true as its last
                    // argument, nothing is uploaded, and the task returns an empty file name.
                    var paramRegistrarPresenca = JsonConvert.DeserializeObject<PresencaAlunoDTO>(parametros.Parametros);
                    _servicoImportarPresencasCursoPresencial.RegistrarPresenca(paramRegistrarPresenca, parametros.IdUsuario, true);
                    nomeArquivo = string.Empty;
                    break;

                case Enumeradores.TipoDeOperacao.ImportacaoPerfilOrcamento:
                    var paramPerfilOrcamento = JsonConvert.DeserializeObject<FiltrosImportacaoDTO>(parametros.Parametros);
                    // Budget profile import pairs the template with IdPlanoOrcamento taken from
                    // the same filter.
                    var pathPerfilOrcamento = _servicoDeImportacao.ExecutarImportacaoPerfilOrcamento(paramPerfilOrcamento.TemplatePerfilOrcamento, parametros.Id, paramPerfilOrcamento.IdPlanoOrcamento);
                    nomeArquivo = _servicoAzureBlob.SalvarArquivoBlobAzure(pathPerfilOrcamento, ".txt").NomeDoArquivo;
                    break;

                default:
                    // Any TipoDeOperacao without a branch throws, with the value in the message. A
                    // new import operation therefore needs its own case here.
                    throw new Exception($"Recurso não encontrado {parametros.TipoDeOperacao}");
            }
            return nomeArquivo;
        }
    }
}
