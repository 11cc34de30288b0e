/*
 * Drives ServicoDeRelatorios as resolved from the Programa container. Tasks are inserted straight
 * into TarefasInformacao, the service is started, and the row is polled until its state leaves
 * waiting and executing. Other tests read the startup log the service writes under
 * LogsInicializacao, and one runs the built program as a separate mono process with an edited
 * config. Another calls the private task claim by reflection. Every start is paired with OnStop,
 * which ExecutarAteOFim guarantees in its finally block.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using Dapper;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class ServicoDeRelatoriosTests
    {
        private readonly Programa _programa;

        /// <summary>
        /// xUnit passes the Programa fixture to the constructor, and its Container resolves the
        /// service under test.
        /// </summary>
        public ServicoDeRelatoriosTests(Programa programa)
        {
            _programa = programa;
        }

        private static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        private static int Enfileirar(int tipoDeOperacao, string parametros, int idUsuario)
        {
            using (var conexao = Conexao())
            {
                conexao.Execute("INSERT INTO TarefasInformacao (Estado, TipoDaTarefa, TipoDeOperacao, Parametros, IdUsuario, IdIdioma) VALUES (1, 1, @tipoDeOperacao, @parametros, @idUsuario, 1)", new { tipoDeOperacao, parametros, idUsuario });
                // The new task's id is taken as the highest Id read right after the insert.
                return conexao.ExecuteScalar<int>("SELECT MAX(Id) FROM TarefasInformacao");
            }
        }

        private static TarefasInformacaoDTO Tarefa(int id)
        {
            using (var conexao = Conexao())
            {
                return conexao.QuerySingle<TarefasInformacaoDTO>("SELECT * FROM TarefasInformacao WHERE Id = @id", new { id });
            }
        }

        /// <summary>
        /// Runs the service, as its host does, until the task has ended.
        /// </summary>
        private TarefasInformacaoDTO ExecutarAteOFim(int idTarefa)
        {
            var servico = _programa.Container.Resolve<ServicoDeRelatorios>();
            servico.OnStart();
            try
            {
                // 120 polls 500 ms apart give the task about a minute before a TimeoutException.
                for (var tentativa = 0; tentativa < 120; tentativa++)
                {
                    var tarefa = Tarefa(idTarefa);
                    // Any state other than waiting or executing counts as finished, whether the
                    // task succeeded or failed.
                    if (tarefa.Estado != core.enumerador.Enumeradores.EstadoDaOperacao.Aguardando && tarefa.Estado != core.enumerador.Enumeradores.EstadoDaOperacao.Executando)
                        return tarefa;
                    Thread.Sleep(500);
                }
                throw new TimeoutException("A tarefa " + idTarefa + " não terminou.");
            }
            finally
            {
                // Stops the service even after a timeout, so the next test can start its own
                // instance.
                servico.OnStop();
            }
        }

        [Fact]
        public void OInicioPassaEmTodasAsVerificacoes()
        {
            var servico = _programa.Container.Resolve<ServicoDeRelatorios>();

            servico.OnStart();
            servico.OnStop();

            // Earlier runs leave older logs in the folder, so the most recently written one is
            // read.
            var log = new DirectoryInfo(Path.Combine(Environment.CurrentDirectory, "LogsInicializacao")).GetFiles("Status_Servico_*.log").OrderBy(f => f.LastWriteTime).Last();
            var texto = File.ReadAllText(log.FullName);
            Assert.DoesNotContain("[ERRO]", texto);
            foreach (var verificacao in new[] { "[CONEXÃO SQLServerConn][OK] : Conectando", "[CONEXÃO AzureConnection][OK] : Conectando", "[ACESSO CONTAINER][OK]", "[TEMPLATES EXCEL][OK]", "[TABELA TAREFAS][OK]", "[UPLOAD AZURE][OK]", "[DOWNLOAD AZURE][OK]" })
            {
                Assert.Contains(verificacao, texto);
            }
        }

        [Fact]
        public void OInicioSemUmaConexaoConfiguradaAcusaOErroESegue()
        {
            // The program itself, started from a copy of its folder whose settings lack ConnReadOnly.
            var pasta = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            foreach (var arquivo in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
                File.Copy(arquivo, Path.Combine(pasta, Path.GetFileName(arquivo)));
            var configuracao = Path.Combine(pasta, "br.ixvanor.produto.geradorderelatorios.exe.config");
            // The regex removes the whole self-closing add element for ConnReadOnly, and only from
            // the copied config.
            File.WriteAllText(configuracao, Regex.Replace(File.ReadAllText(configuracao), "<add name=\"ConnReadOnly\"[^>]*/>", ""));

            var programa = Process.Start(new ProcessStartInfo("mono", "br.ixvanor.produto.geradorderelatorios.exe") { WorkingDirectory = pasta, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // Standard input is closed at once, so any console read in the program sees end of
            // input instead of waiting.
            programa.StandardInput.Close();
            // Draining stdout before WaitForExit keeps the child process from blocking on a full
            // output pipe.
            programa.StandardOutput.ReadToEnd();
            programa.WaitForExit();

            // The fresh folder holds exactly one startup log, hence Single.
            var texto = File.ReadAllText(Directory.GetFiles(Path.Combine(pasta, "LogsInicializacao")).Single());
            Assert.Contains("[CONEXÃO ConnReadOnly][ERRO] : Inexistente", texto);
            // A passing SQLServerConn check shows that startup went on after reporting the missing
            // entry.
            Assert.Contains("[CONEXÃO SQLServerConn][OK] : Conectando", texto);
            Directory.Delete(pasta, true);
        }

        [Fact]
        public void OScriptPersonalizadoGuardaSuasLinhasNoArquivo()
        {
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idScript, idUsuario;
            using (var conexao = Conexao())
            {
                conexao.Execute("INSERT INTO Usuario (Nome, Login, Status) VALUES (@nome1, @login1, 1), (@nome2, @login2, 2)", new { nome1 = "Ana " + sufixo, login1 = "ana" + sufixo, nome2 = "Bruno " + sufixo, login2 = "bruno" + sufixo });
                idUsuario = conexao.ExecuteScalar<int>("SELECT Id FROM Usuario WHERE Login = @login", new { login = "bruno" + sufixo });
                // The script keeps a {0} placeholder that the run fills with the task's user id.
                // bruno has status 2 and matches only through Id = {0}, so his login on row 3
                // proves the substitution.
                conexao.Execute("INSERT INTO RelatorioScript (Script) VALUES (@script)", new { script = "SELECT Nome, Login FROM Usuario WHERE (Login LIKE 'ana" + sufixo + "' AND Status = 1) OR Id = {0} ORDER BY Id" });
                idScript = conexao.ExecuteScalar<int>("SELECT MAX(Id) FROM RelatorioScript");
            }

            // The parameters are the script id as plain text, and the task runs as bruno.
            var tarefa = ExecutarAteOFim(Enfileirar(14, idScript.ToString(), idUsuario));

            Assert.Equal(core.enumerador.Enumeradores.EstadoDaOperacao.ExecucaoConcluida, tarefa.Estado);
            Assert.Equal("Tarefa Finalizada", tarefa.MensagemDeExecucao);
            var link = new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(tarefa.IdentificadorBlob).UrlDownload;
            using (var pacote = new ExcelPackage(new MemoryStream(new WebClient().DownloadData(link))))
            {
                var planilha = pacote.Workbook.Worksheets[1];
                Assert.Equal(new object[] { "Nome", "Login" }, new[] { planilha.Cells["A1"].Value, planilha.Cells["B1"].Value });
                Assert.Equal("Ana " + sufixo, planilha.Cells["A2"].Value);
                Assert.Equal("bruno" + sufixo, planilha.Cells["B3"].Value);
                Assert.Null(planilha.Cells["A4"].Value);
            }
        }

        [Fact]
        public void UmaOperacaoSemCasoTerminaComErroESuaMensagem()
        {
            // An operation the service has no case for still ends the task, in the error state,
            // with the operation number in its message.
            var tarefa = ExecutarAteOFim(Enfileirar(999, "{}", 1));

            Assert.Equal(core.enumerador.Enumeradores.EstadoDaOperacao.ExecucaoComErro, tarefa.Estado);
            Assert.Equal("Recurso não encontrado 999", tarefa.MensagemDeExecucao);
        }

        [Fact]
        public void UmaTarefaEmAguardoSoEPegaUmaVez()
        {
            var idTarefa = Enfileirar(14, "0", 1);
            var servico = _programa.Container.Resolve<ServicoDeRelatorios>();
            // TarefaEstaDisponivel is private, so it is reached by reflection and called with a
            // connection and the task id.
            var pegar = typeof(ServicoDeRelatorios).GetMethod("TarefaEstaDisponivel", BindingFlags.NonPublic | BindingFlags.Instance);

            using (var conexao = Conexao())
            {
                // The first claim succeeds and moves the task to executing. A second claim on the
                // same task must fail, so a task is taken only once.
                Assert.True((bool)pegar.Invoke(servico, new object[] { conexao, idTarefa }));
                Assert.False((bool)pegar.Invoke(servico, new object[] { conexao, idTarefa }));
            }
            Assert.Equal(core.enumerador.Enumeradores.EstadoDaOperacao.Executando, Tarefa(idTarefa).Estado);
        }
    }
}
