/*
 * Polls a TarefasInformacao table on a timer and runs waiting report tasks one at a time. OnStart
 * runs prerequisite checks through ExecucaoDeTarefas, then starts a timer. The timer handler stops
 * the timer, runs ExecutarTarefas and restarts it, so runs never overlap. ExecutarTarefas keeps a
 * batch of tasks in _tarefas and queries the database again only once that batch is empty. Each
 * task is claimed with a conditional update before its Id goes to ExecucaoDeTarefas, and it leaves
 * the batch after the attempt whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Timers;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.core.infra.Log;
using Dapper;

namespace br.ixvanor.produto.geradorderelatorios.Servicos
{
    public class ServicoDeRelatorios
    {
        /// <summary>
        /// Created in OnStart, so OnStop expects OnStart to have run first.
        /// </summary>
        private Timer _tempoParaExecutar;
        /// <summary>
        /// Pending tasks read by one query; entries are removed by Id as each is processed.
        /// </summary>
        private List<TarefasInformacaoDTO> _tarefas;
        /// <summary>
        /// Reentry guard for ExecutarTarefas, cleared in its outer finally block on every exit
        /// path.
        /// </summary>
        private bool _emExecucao;
        private readonly ExecucaoDeTarefas _execucaoDeTarefas;

        private static readonly ILogger _log = new LogAdapter(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public ServicoDeRelatorios(ExecucaoDeTarefas execucaoDeTarefas)
        {
            _execucaoDeTarefas = execucaoDeTarefas;
            _tarefas = new List<TarefasInformacaoDTO>();
        }

        public void OnStart()
        {
            _log.Info(string.Format("Serviço iniciado"));
            _log.Info(string.Format("Horario para execução: {0}", DateTime.Now.ToShortDateString()));
            _log.Info(string.Format("Testes iniciais do serviço iniciados"));
            _execucaoDeTarefas.ExecuteTestesPreRequisitosDoServico();
            _log.Info(string.Format("Testes iniciais do serviço finalizados"));

            // The timer starts with its default interval, so the first poll comes almost at once;
            // EventoResultado then switches to the configured interval.
            _tempoParaExecutar = new Timer();
            _tempoParaExecutar.Elapsed += new ElapsedEventHandler(EventoResultado);
            _tempoParaExecutar.Start();
        }

        public void OnStop()
        {
            _tempoParaExecutar.Stop();
            _log.Info(string.Format("Serviço encerrado"));
        }

        private void EventoResultado(object sender, ElapsedEventArgs e)
        {
            // Stopping before the work and starting after keeps ticks from piling up during a long
            // batch; a setting of 30 gives an Interval of 30000 ms, counted from the end of each
            // run.
            _tempoParaExecutar.Stop();
            _tempoParaExecutar.Interval = (Configuracoes.IntervaloDaConsultaDeTarefasEmSegundos * 1000);
            ExecutarTarefas();
            _tempoParaExecutar.Start();
        }

        private void ExecutarTarefas()
        {
            if (_emExecucao)
                return;
            using (SqlConnection conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                try
                {
                    _emExecucao = true;
                    if (_tarefas.Count == 0)
                        _tarefas = BuscarTarefasEmAguardo(conexao, Enumeradores.EstadoDaOperacao.Aguardando);
                    if (_tarefas.Count > 0)
                    {
                        _log.Info(string.Format("Encontrado tarefas com estado 'Aguardando'"));

                        // Every pass removes the first task in the finally block, so the loop ends
                        // when the batch is exhausted.
                        while (_tarefas.Count > 0)
                        {
                            _log.Info(string.Format("Iniciado execução da fila de tarefas"));
                            int idDoRelatorio = 0;
                            try
                            {
                                idDoRelatorio = _tarefas.First().Id;

                                // Only a task this process moved from Aguardando to Executando is
                                // run; one claimed elsewhere first is skipped but still removed
                                // below.
                                if (TarefaEstaDisponivel(conexao, idDoRelatorio))
                                {
                                    _execucaoDeTarefas.ExecutarTarefa(idDoRelatorio);
                                }
                                
                                _log.Info(string.Format("Finalizado execução da fila de tarefas"));
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                                Console.WriteLine("{0}", ex.Message);
                            }
                            finally
                            {
                                // Runs even when claiming or executing failed, so a failing task
                                // is dropped from the batch instead of being retried endlessly in
                                // this loop.
                                LiberarTarefaNaFila(idDoRelatorio);
                                _log.Info(string.Format("Liberado tarefa da fila"));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _emExecucao = false;
                    _log.Error(ex);
                    Console.WriteLine("{0}", ex.Message);
                }
                finally
                {
                    _emExecucao = false;
                }
            }
        }

        private List<TarefasInformacaoDTO> BuscarTarefasEmAguardo(SqlConnection conexaoBD, Enumeradores.EstadoDaOperacao estado)
        {
            // Reads at most QuantidadeDeTarefasAExecutar rows in the given state, only task types
            // 1 and 2, highest Id first.
            var sql = string.Format($@"SELECT TOP {Configuracoes.QuantidadeDeTarefasAExecutar} * FROM TarefasInformacao
                                         WHERE Estado = {(int)estado}
                                          AND TipoDaTarefa in(1,2)
                                          ORDER BY ID DESC");

            return conexaoBD.Query<TarefasInformacaoDTO>(sql).ToList();
        }

        private bool TarefaEstaDisponivel(SqlConnection conexaoBD, int idTarefa)
        {
            var parametros = new DynamicParameters();
            parametros.Add("@Id", idTarefa);
            parametros.Add("@EstadoAtual", Enumeradores.EstadoDaOperacao.Aguardando);
            parametros.Add("@EstadoNovo", Enumeradores.EstadoDaOperacao.Executando);
            parametros.Add("@Visualizada", 0);

            var sqlUpdate = @"UPDATE TarefasInformacao
                                SET Estado = @EstadoNovo,
                                    Visualizada = @Visualizada
                                WHERE Id = @Id
                                AND Estado = @EstadoAtual;";

            // The condition on the current state makes this a claim: a row changes only if the
            // task was still Aguardando, so a count above zero means this caller won it.
            return conexaoBD.Execute(sqlUpdate, parametros) > 0;
        }

        private void LiberarTarefaNaFila(int idTarefa)
        {
            // Removes every entry with that Id, duplicates included; an Id not in the list leaves
            // it unchanged.
            _tarefas.RemoveAll(t => t.Id == idTarefa);
        }

    }
}
