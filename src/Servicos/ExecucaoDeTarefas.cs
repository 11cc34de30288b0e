/*
 * Runs report-generation tasks in the background and records each outcome in the TarefasInformacao
 * table, and also runs a self-check of the service's configuration and dependencies.
 * ExecutarTarefa queues the work on the thread pool. The queued callback loads the task row by id,
 * asks a factory for the generator that matches the task type, and writes the resulting blob
 * identifier and final state back through AtualizarEstadoDaTarefa.
 * ExecuteTestesPreRequisitosDoServico builds a text report from checks on connection strings,
 * databases, the storage endpoint and container, template files, the task table, a test upload and
 * a download link, then saves it with ArmazeneLog. The check helpers return anonymous objects that
 * callers read through dynamic, so property names must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using static br.ixvanor.produto.core.enumerador.Enumeradores;
using br.ixvanor.produto.core.infra.GeradorDeExcecao;
using br.ixvanor.produto.core.infra.Log;
using br.ixvanor.produto.geradorderelatorios.Fabrica;
using br.ixvanor.produto.geradorderelatorios.Helpers;
using Dapper;
using Newtonsoft.Json;

namespace br.ixvanor.produto.geradorderelatorios.Servicos
{
    public class ExecucaoDeTarefas
    {
        /// <summary>
        /// Length limit passed to Truncate for the execution message before AtualizarEstadoDaTarefa
        /// writes it.
        /// </summary>
        private const int COLUNA_MENSAGEM_EXECUCAO = 2000;


        /// <summary>
        /// In the code shown, used only by the self-check, for the endpoint, container, file
        /// generation, upload and link tests.
        /// </summary>
        private readonly ExecucaoDeRelatorios _relatoriosService;
        private readonly IRepositorioTarefasInformacao _repositorioTarefasInformacao;
        private readonly IServicoTarefasInformacao _servicoTarefasInformacao;

        /// <summary>
        /// One logger shared by all instances; the static initializer resolves DeclaringType to
        /// this class.
        /// </summary>
        private static readonly ILogger _log = new LogAdapter(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Stores the dependencies without null checks, so a null relatoriosService only surfaces
        /// when the self-check calls it.
        /// </summary>
        public ExecucaoDeTarefas(ExecucaoDeRelatorios relatoriosService
                                , IRepositorioTarefasInformacao repositorioTarefasInformacao
                                , IServicoTarefasInformacao servicoTarefasInformacao)
        {
            
            this._relatoriosService = relatoriosService;
            this._repositorioTarefasInformacao = repositorioTarefasInformacao;
            this._servicoTarefasInformacao = servicoTarefasInformacao;
        }

        /// <summary>
        /// Returns as soon as the work is queued, so the caller never sees the result; the outcome
        /// exists only in the task row. Queueing failures are logged against the task id and
        /// swallowed, leaving the row in whatever state it already had.
        /// </summary>
        public void ExecutarTarefa(int idTarefa)
        {
            _log.Info("Tarefa iniciada");
            LogAplicacao.ArmazenarLog("1-Adicionando execução no ThreadPool.QueueUserWorkItem",idTarefa);
            try
            {
                // The id is boxed as the callback state, and ExecuteUmaTarefa unboxes it with
                // (int)param.
                System.Threading.ThreadPool.QueueUserWorkItem(new WaitCallback(ExecuteUmaTarefa), idTarefa);
            }
            catch (System.NotSupportedException ex)
            {
                LogAplicacao.ArmazenarLog("Erro na fila do ThreadPool.QueueUserWorkItem NotSupportedException: "+ex.Message,idTarefa);
            }
            catch (Exception ex)
            {
                LogAplicacao.ArmazenarLog("Exceção na fila do ThreadPool.QueueUserWorkItem Exception: "+ex.Message,idTarefa);
            }
                                    
                                    
        }

        /// <summary>
        /// Runs on a pool thread, where an unhandled exception would end the process, so the body
        /// is wrapped in catches that turn failures into a stored task state.
        /// </summary>
        private void ExecuteUmaTarefa(Object param)
        {
            _log.Info("Execução da tarefa iniciada ");
            LogAplicacao.ArmazenarLog("2-Execução da tarefa iniciada dentro do ThreadPool.QueueUserWorkItem", (int)param);

            TarefasInformacaoDTO TarefaCorrente = null;
            // The connection is never opened here; Dapper opens a closed connection for each call,
            // and the using block disposes it after the final state update.
            using (var conBD = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                try
                {
                    // BuscarTarefaPeloId uses its own connection and returns null for an unknown
                    // id. The next line then throws NullReferenceException, and the general catch
                    // skips the update because TarefaCorrente is still null, so nothing is written
                    // for that id.
                    TarefaCorrente = BuscarTarefaPeloId((int)param);
                   // The factory is built for this task id and disposed when the try block ends.
                   using var fabrica = new FabricaExecucaoDeTarefa(TarefaCorrente.Id);
                    

                    // TipoDaTarefa selects the generator; the string that Gerar returns is stored
                    // as IdentificadorBlob.
                    var identificadorBlob = fabrica.ObterInstancia(TarefaCorrente.TipoDaTarefa).Gerar(TarefaCorrente);
                    // Records the requesting user against the task id.
                    LogAplicacao.ArmazenarLog(string.Format(":{0}", TarefaCorrente.IdUsuario), (int)param);
                    // Here we do the important stuff using no strong typed variables
                    var mensagemLog = new
                    {
                        Operacao = TarefaCorrente.TipoDeOperacao.ToString(),
                        Conteudo = TarefaCorrente.TipoDeConteudo.ToString(),
                        Estado = EstadoDaOperacao.ExecucaoConcluida.ToString(),
                        Mensagem = "Tarefa Finalizada"
                    };

                    // Writes an indented JSON summary of operation, content, state and message to
                    // the console.
                    var json = JsonConvert.SerializeObject(mensagemLog, Formatting.Indented);
                    Console.WriteLine("{0}", json);
                    // Marks the task completed with its blob identifier and resets Visualizada to
                    // 0, so the result shows as unseen.
                    AtualizarEstadoDaTarefa(conBD, TarefaCorrente.Id, EstadoDaOperacao.ExecucaoConcluida, identificadorBlob,"Tarefa Finalizada");

                    _log.Info("Execução da tarefa finalizada com sucesso");
                }
                catch (ThreadAbortException err)
                {
                    // Logs the abort message together with the user of the loaded task.
                    LogAplicacao.ArmazenarLog($"Exeception da treadAbortada :{err.Message}+ Usuario: + {TarefaCorrente.IdUsuario}", (int)param);
                    // An abort whose message contains this text counts as a completed task with no
                    // file: the state is ExecucaoConcluida with an empty blob identifier. Any
                    // other abort is stored as ExecucaoComErro. In both cases the text returned by
                    // the exception manager becomes the stored message.
                    if (err.Message.Contains("Relatorio sem informação"))
                    {
                        AtualizarEstadoDaTarefa(conBD, TarefaCorrente.Id, EstadoDaOperacao.ExecucaoConcluida, "",
                            GerenciadorDeExcecoes.ObtenhaInstancia().Publique(err));
                    }
                    else
                    {

                        AtualizarEstadoDaTarefa(conBD, TarefaCorrente.Id, EstadoDaOperacao.ExecucaoComErro, "",
                                                GerenciadorDeExcecoes.ObtenhaInstancia().Publique(err));
                    }
                }
                catch (Exception err)
                {
                    // An update is possible only once the task row has been loaded; a failure
                    // during or before the lookup leaves the table untouched.
                    if (TarefaCorrente != null)
                    {
                        var mensagemErro = new
                        {
                            Operacao = TarefaCorrente.TipoDeOperacao.ToString(),
                            Conteudo = TarefaCorrente.TipoDeConteudo.ToString(),
                            Estado = EstadoDaOperacao.ExecucaoComErro.ToString(),
                            Mensagem = err.Message
                        };

                        // Builds the same JSON shape as the success path, with the error state and
                        // the exception message, for console output.
                        var json = JsonConvert.SerializeObject(mensagemErro, Formatting.Indented);
                        Console.WriteLine(
                            $"----------------------------\r\n\r\n                                                 Erro de Execução: {json} \\n\r\n                                               ----------------------------");

                        // The error state is stored with an empty blob identifier and the message
                        // returned by the exception manager.
                        AtualizarEstadoDaTarefa(conBD, TarefaCorrente.Id, EstadoDaOperacao.ExecucaoComErro, "",
                                                GerenciadorDeExcecoes.ObtenhaInstancia().Publique(err));
                    }
                }
                
            }
        }

        /// <summary>
        /// Overwrites state, blob identifier and message, clears Visualizada, and stamps
        /// DataAtualizacao with the database server's clock through GETDATE(). The affected-row
        /// count is ignored, so an unknown id silently updates nothing.
        /// </summary>
        private void AtualizarEstadoDaTarefa(SqlConnection conexaoBD, int idTarefa, EstadoDaOperacao novoEstado,
                                             string identificadorBlob = "", string mensagemDeExecucao = "")
        {
            var parametros = new DynamicParameters();
            parametros.Add("@Id", idTarefa);
            parametros.Add("@Estado", (int)novoEstado);
            parametros.Add("@IdentificadorBlob", identificadorBlob);
            // A message longer than COLUNA_MENSAGEM_EXECUCAO is cut before it is sent, for example
            // a 2500-character exception text is reduced to the limit.
            parametros.Add("@MensagemDeExecucao", mensagemDeExecucao.Truncate(COLUNA_MENSAGEM_EXECUCAO));
            parametros.Add("@Visualizada", 0);

            var sql = @"UPDATE TarefasInformacao
                                SET Estado = @Estado,
                                IdentificadorBlob = @IdentificadorBlob,
                                MensagemDeExecucao = @MensagemDeExecucao,
                                Visualizada = @Visualizada,
                                DataAtualizacao = GETDATE()
                                WHERE Id = @Id;";

            conexaoBD.Execute(sql, parametros);
        }


         /// <summary>
         /// No access modifier, so the method is private; it forwards to the static lookup.
         /// </summary>
         TarefasInformacaoDTO BuscarTarefaPeloId(int idTarefa)
        {
            return BuscarPorId(idTarefa);
        }

        /// <summary>
        /// Opens its own read-only connection on each call. Select * maps columns to DTO properties
        /// by name, and FirstOrDefault gives null when no row has the id.
        /// </summary>
        private static TarefasInformacaoDTO BuscarPorId(int id)
        {
            using SqlConnection conexaoBD = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura());
            conexaoBD.Open();

            var parametros = new DynamicParameters();
            parametros.Add("@Id", id);

            var sql =
                @"Select * from TarefasInformacao WHERE Id = @Id ";

            var result = conexaoBD.Query<TarefasInformacaoDTO>(sql, parametros);
            // Dapper's Query buffers rows by default, so the results are still readable after the
            // connection is closed.
            conexaoBD.Close();
            return result.FirstOrDefault();
        }



        /// <summary>
        /// Each check appends one [NAME][OK] or [NAME][ERRO] line separated by blank lines. Later
        /// checks run even when earlier ones fail, and the whole report is saved to a file at the
        /// end.
        /// </summary>
        public void ExecuteTestesPreRequisitosDoServico()
        {
            StringBuilder mensagem = new StringBuilder();
            // Two newlines per separator; ArmazeneLog later collapses all whitespace, so the saved
            // report ends up on a single line.
            string quebraLinha = string.Format("{0}{1}", Environment.NewLine, Environment.NewLine);
            string data = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");

            mensagem.AppendFormat("** Teste do serviço iniciado em {0} **{1}", data, quebraLinha);

            string nomeServidor = System.Environment.MachineName;

            mensagem.AppendFormat("[NOME DO SEVIDOR][OK] : {0}{1}", nomeServidor, quebraLinha);

            // Reports the Windows service name of this process, or a fallback text when the lookup
            // fails.
            string nomeServico = ObtemNomeDoServicoEmExecucao();
            mensagem.AppendFormat("[NOME DO SERVIÇO][OK] : {0}{1}", nomeServico, quebraLinha);

            // Also passed to the container test further down; a missing key gives null.
            string cliente = ConfigurationManager.AppSettings["Cliente"];

            mensagem.AppendFormat("[NOME DO CLIENTE][OK] : {0}{1}", cliente, quebraLinha);

            mensagem.AppendFormat("{0}", quebraLinha);

            // The connection-string entries are read by indexer. Each check below reports a missing
            // entry or an empty string as an error.
            string strConexaoReporting = ConfigurationManager.ConnectionStrings["SQLServerConn"]?.ConnectionString;
            string strConexaoReportingRO = ConfigurationManager.ConnectionStrings["ConnReadOnly"]?.ConnectionString;

            if (!string.IsNullOrEmpty(strConexaoReporting))
            {
                mensagem.AppendFormat("[CONEXÃO SQLServerConn][OK] : Configurado.{0}", quebraLinha);
            }
            else
            {
                mensagem.AppendFormat("[CONEXÃO SQLServerConn][ERRO] : Inexistente.{0}", quebraLinha);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            if (!string.IsNullOrEmpty(strConexaoReportingRO))
            {
                mensagem.AppendFormat("[CONEXÃO ConnReadOnly][OK] : Configurado.{0}", quebraLinha);
            }
            else
            {
                mensagem.AppendFormat("[CONEXÃO ConnReadOnly][ERRO] : Inexistente.{0}", quebraLinha);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            string azureConnection = ConfigurationManager.AppSettings["AzureConnection"];

            if (!string.IsNullOrEmpty(azureConnection))
            {
                mensagem.AppendFormat("[CONEXÃO AzureConnection][OK] : Configurado.{0}", quebraLinha);
            }
            else
            {
                mensagem.AppendFormat("[CONEXÃO AzureConnection][ERRO] : Inexistente.{0}", quebraLinha);
            }

            // Both connection attempts run even if the configuration checks above reported a
            // string as missing; a failure comes back as sucesso false with the error text.
            dynamic conexaoSQLServerConnection = TestarConexaoComBanco(strConexaoReporting);
            dynamic conexaoConnReadOnly = TestarConexaoComBanco(strConexaoReportingRO);

            mensagem.AppendFormat("{0}", quebraLinha);

            // These lowercase names come from the anonymous objects of TestarConexaoComBanco; with
            // dynamic, a misspelled name fails only at run time.
            if (conexaoSQLServerConnection.sucesso)
            {
                mensagem.AppendFormat(
                    "[CONEXÃO SQLServerConn][OK] : Conectando - DataSource({1}) DataBase({2}){0}", quebraLinha,
                    conexaoSQLServerConnection.datasource, conexaoSQLServerConnection.database);
            }
            else
            {
                mensagem.AppendFormat(
                    "[CONEXÃO SQLServerConn][ERRO] : {3} - DataSource({1}) DataBase({2}){0}", quebraLinha,
                    conexaoSQLServerConnection.datasource, conexaoSQLServerConnection.database, conexaoSQLServerConnection.mensagem);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            if (conexaoConnReadOnly.sucesso)
            {
                mensagem.AppendFormat(
                    "[CONEXÃO ConnReadOnly][OK] : Conectando - DataSource({1}) DataBase({2}){0}", quebraLinha,
                    conexaoConnReadOnly.datasource, conexaoConnReadOnly.database);
            }
            else
            {
                mensagem.AppendFormat(
                    "[CONEXÃO ConnReadOnly][ERRO] : {3} - DataSource({1}) DataBase({2}){0}", quebraLinha,
                    conexaoConnReadOnly.datasource, conexaoConnReadOnly.database, conexaoConnReadOnly.mensagem);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            // The relatorios service results use capitalised names (Sucesso, EndPoint, Mensagem),
            // unlike the local helpers.
            dynamic responseTestConnection = _relatoriosService.VerificaEndpointConfigurado();

            if (responseTestConnection.Sucesso)
            {
                mensagem.AppendFormat(
                    "[CONEXÃO AzureConnection][OK] : Conectando - Endpoint({1}){0}", quebraLinha,
                    responseTestConnection.EndPoint);
            }
            else
            {
                mensagem.AppendFormat("[CONEXÃO AzureConnection][ERRO] : {2} - Endpoint({1}){0}", quebraLinha,
                                      responseTestConnection.EndPoint, responseTestConnection.Mensagem);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            dynamic containerResponse = _relatoriosService.TesteServicoAzure(cliente);

            if (containerResponse.Sucesso)
            {
                mensagem.AppendFormat("[ACESSO CONTAINER][OK] : Acessível{0}", quebraLinha);
            }
            else
            {
                mensagem.AppendFormat("[ACESSO CONTAINER][ERRO] : {1}{0}", quebraLinha, containerResponse.Mensagem);
            }

            // Any appSettings key whose name contains "Template" (case-sensitive) is treated as a
            // file path. The query is lazy and is evaluated again by each Count().
            var allKeys = ConfigurationManager.AppSettings.AllKeys.Where(x => x.Contains("Template"));

            var templatesExistentes = new List<string>();
            var templatesInexistentes = new List<string>();

            foreach (var nameTemplate in allKeys)
            {
                // Relative paths resolve against the current directory through GetFullPath.
                if (File.Exists(Path.GetFullPath(ConfigurationManager.AppSettings[nameTemplate])))
                {
                    templatesExistentes.Add(nameTemplate);
                }
                else
                {
                    templatesInexistentes.Add(nameTemplate);
                }
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            // Also true when no key matches, so zero templates is reported as "0 configurados"
            // with OK.
            if (templatesInexistentes.Count <= 0)
            {
                mensagem.AppendFormat("[TEMPLATES EXCEL][OK] : {1} configurados e validados{0}", quebraLinha, allKeys.Count());
            }
            else
            {
                mensagem.AppendFormat("[TEMPLATES EXCEL][ERRO] : {1} configurados e {2} inexistentes fisicamente{0}", quebraLinha, allKeys.Count(), templatesInexistentes.Count);
                foreach (var nameTemplate in templatesInexistentes)
                {
                    mensagem.AppendFormat("{1}{0}", quebraLinha, nameTemplate);
                }
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            // Counts rows through the SQLServerConn string, not the read-only one.
            dynamic tabelaTarefas = TestarTabelaNoBanco(strConexaoReporting, "TarefasInformacao");

            if (tabelaTarefas.sucesso)
            {
                mensagem.AppendFormat(
                    "[TABELA TAREFAS][OK] : Existente com {1} registros{0}", quebraLinha,
                    tabelaTarefas.registros);
            }
            else
            {
                mensagem.AppendFormat(
                    "[TABELA TAREFAS][ERRO] : {1}{0}", quebraLinha,
                    tabelaTarefas.mensagem);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            dynamic responseGeracaoArquivo = _relatoriosService.TesteGeracaoDeArquivo();
            // Starts empty so that the upload test still runs, with zero bytes, when file
            // generation fails.
            var arquivo = new Byte[0];

            if (responseGeracaoArquivo.Sucesso)
            {
                arquivo = (Byte[])responseGeracaoArquivo.Arquivo;
            }

            mensagem.AppendFormat("{0}", quebraLinha);
            mensagem.AppendFormat("{0}", quebraLinha);

            dynamic responseUpload = _relatoriosService.TesteDeUpload(arquivo, ".xlsx");
            // Stays empty when the upload fails, and the link test below still runs with that
            // empty name.
            var uriOutput = string.Empty;

            if (responseUpload.Sucesso)
            {
                uriOutput = (string)responseUpload.NomeDoArquivo;
                mensagem.AppendFormat(
                    "[UPLOAD AZURE][OK] : Aquivo salvo com sucesso com id {1}{0}", quebraLinha,
                    uriOutput);
            }
            else
            {
                mensagem.AppendFormat(
                   "[UPLOAD AZURE][ERRO] : {1}{0}", quebraLinha,
                   responseUpload.Mensagem);
            }

            mensagem.AppendFormat("{0}", quebraLinha);

            dynamic responseLink = _relatoriosService.TesteDeLink(uriOutput);

            if (responseLink.Sucesso)
            {
                mensagem.AppendFormat("[DOWNLOAD AZURE][OK] : Link para donwload criado com sucesso ({1}){0}", quebraLinha, responseLink.UrlDownload);
            }
            else
            {
                mensagem.AppendFormat("[DOWNLOAD AZURE][ERRO] : {1}{0}", quebraLinha, responseLink.Mensagem);
            }

           

            // Saves the whole report as a timestamped log file.
            ArmazeneLog(mensagem.ToString());
        }

        /// <summary>
        /// Queries WMI for the Win32_Service whose ProcessId is this process. The last match wins,
        /// an empty string means the process is not running as a service (for example from a
        /// console), and any WMI failure returns the fixed text.
        /// </summary>
        protected string ObtemNomeDoServicoEmExecucao()
        {
            try
            {
                int idProcessoCorrente = Process.GetCurrentProcess().Id;

                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher(
                        string.Format("SELECT * FROM Win32_Service where ProcessId = {0}", idProcessoCorrente));

                string result = string.Empty;
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    result = queryObj["Name"].ToString();                   
                }

                return result;
            }
            catch
            {
                return "Serviço não iniciado.";
            }
        }

       

        /// <summary>
        /// Wraps the table name in brackets and doubles each ']' so the name cannot close the
        /// identifier early; null becomes an empty name. ExecuteScalar opens the connection itself,
        /// and the count is returned as an object, with 0 used when it is null.
        /// </summary>
        protected dynamic TestarTabelaNoBanco(string strConexao, string tabela)
        {
            using (var conBD = new SqlConnection(strConexao))
            {
                try
                {
                    var valor = conBD.ExecuteScalar(string.Format(@"SELECT COUNT (*) FROM [{0}]", (tabela ?? string.Empty).Replace("]", "]]")));
                    conBD.Close();
                    return new { sucesso = true, mensagem = "OK", registros = valor ?? 0 };
                }
                catch (Exception err)
                {
                    return new { sucesso = false, mensagem = err.Message, registros = 0 };
                }
            }
        }

        /// <summary>
        /// DataSource and Database are read from the connection even on failure, so the report
        /// still shows the server and database the string points at.
        /// </summary>
        protected dynamic TestarConexaoComBanco(string strConexao)
        {
            using (var conBD = new SqlConnection(strConexao))
            {
                try
                {                    
                    conBD.Open();
                    conBD.Close();
                    return new { sucesso = true, mensagem = "OK", datasource = conBD.DataSource, database = conBD.Database };
                }
                catch(Exception err)
                {
                    return new { sucesso = false, mensagem = err.Message, datasource = conBD.DataSource, database = conBD.Database };
                }
            }
        }

        /// <summary>
        /// Collects table names that match LIKE 'Rel%' from information_schema; whether the match
        /// ignores case depends on the database collation. Any error gives sucesso false and an
        /// empty list.
        /// </summary>
        protected dynamic BuscarTabelasDeRelatorio(string strConexao)
        {
            using (var conBD = new SqlConnection(strConexao))
            {
                List<string> tabelas = new List<string>();
                try
                {
                    var reader = conBD.ExecuteReader(@"
                      SELECT table_schema, table_name, table_type
                      FROM information_schema.tables 
                     WHERE table_name like 'Rel%'");

                    // Only the table_name column is kept, although the query also selects schema
                    // and type.
                    while (reader.Read())
                    {
                        tabelas.Add(reader["table_name"].ToString());                        
                    }

                    reader.Close();
                    conBD.Close();
                    return new { sucesso = true, mensagem = "OK", tabelas = tabelas };
                }
                catch (Exception err)
                {
                    return new { sucesso = false, mensagem = err.Message, tabelas = new List<string>() };
                }
            }
        }

        /// <summary>
        /// Collapses every run of whitespace, newlines included, into one space. The file name only
        /// has minute precision and StreamWriter overwrites an existing file, so a second report
        /// within the same minute replaces the first. Failures are printed to the console and never
        /// thrown.
        /// </summary>
        public void ArmazeneLog(string mensagem)
        {
            try
            {
                mensagem = Regex.Replace(mensagem, @"\s+", " ").Replace(Environment.NewLine, string.Empty);
                var nomeArquivo = DateTime.Now.ToString("yyyy_MM_dd_HH_mm", CultureInfo.InvariantCulture);
                // The directory is relative to the current working directory, which for a Windows
                // service may not be the executable's folder.
                var caminhoDiretorio = $@"{Environment.CurrentDirectory}\LogsInicializacao\";                
                if (!Directory.Exists(caminhoDiretorio))
                {
                    Directory.CreateDirectory(caminhoDiretorio);                    
                }
                using (StreamWriter outputFile = new StreamWriter(Path.Combine(caminhoDiretorio, "Status_Servico_" + nomeArquivo + ".log")))
                { 
                    outputFile.WriteLine(mensagem);
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine("{0}", ex.Message);                
            }
        }

       
    }
}
