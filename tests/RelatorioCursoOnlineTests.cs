using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Threading;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using Dapper;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class RelatorioCursoOnlineTests
    {
        private readonly Programa _programa;

        public RelatorioCursoOnlineTests(Programa programa)
        {
            _programa = programa;
        }

        private static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        private class Dados
        {
            public string Sufixo;
            public int IdCurso;
            public int IdAna;
            public int IdBruno;
        }

        /// <summary>
        /// A course with one class and two learners: Ana (mandatory) completed it on 10/03/2024 with a
        /// certificate, Bruno (voluntary) started it on 05/03/2024 and is still on it.
        /// </summary>
        private static Dados InserirCursoComDoisParticipantes(string niveisDaAna = "Diretoria X|Depto Y")
        {
            var d = new Dados { Sufixo = Guid.NewGuid().ToString("N").Substring(0, 8) };
            using (var conexao = Conexao())
            {
                conexao.Execute("INSERT INTO Usuario (Nome, Login, Email, Matricula, Status) VALUES (@ana, @ana, 'ana@x', 'M1', 1), (@bruno, @bruno, 'bruno@x', 'M2', 2)", new { ana = "Ana " + d.Sufixo, bruno = "Bruno " + d.Sufixo });
                d.IdAna = conexao.ExecuteScalar<int>("SELECT Id FROM Usuario WHERE Login = @l", new { l = "Ana " + d.Sufixo });
                d.IdBruno = conexao.ExecuteScalar<int>("SELECT Id FROM Usuario WHERE Login = @l", new { l = "Bruno " + d.Sufixo });
                conexao.Execute("INSERT INTO CursoOnline (Titulo, CargaHoraria, IdIdioma, Instituicao, Tipo, CursoStatus, Grupo) VALUES (@titulo, 2.5, 1, 'Escola', 1, 'Publicado', 'Grupo A')", new { titulo = "Curso " + d.Sufixo });
                d.IdCurso = conexao.ExecuteScalar<int>("SELECT Id FROM CursoOnline WHERE Titulo = @t", new { t = "Curso " + d.Sufixo });
                conexao.Execute("INSERT INTO TurmaOnline (IdCursoOnline, Nome, DataInicial, DataFinal, QuantidadeDeVagas) VALUES (@IdCurso, 'Turma 1', @ini, @fim, 30)", new { d.IdCurso, ini = new DateTime(2024, 3, 1), fim = new DateTime(2024, 3, 31) });
                var idTurma = conexao.ExecuteScalar<int>("SELECT Id FROM TurmaOnline WHERE IdCursoOnline = @IdCurso", new { d.IdCurso });
                const string registro = "INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, StatusDoCertificado, StatusDasPesquisas, StatusDasAvaliacoesPos, Nota, Andamento, DataInscricao, DataDeInicio, DataDeConclusao, DepartamentoNiveis, NomeDoDepartamento) " +
                                        "VALUES (@IdCurso, @idTurma, @idUsuario, 1, 1, '1', @registro, @status, @publico, @certificado, 6, 6, @nota, @andamento, @inscricao, @inicio, @conclusao, @niveis, @diretoria)";
                conexao.Execute(registro, new { d.IdCurso, idTurma, idUsuario = d.IdAna, registro = new DateTime(2024, 3, 10), status = 3, publico = 0, certificado = 1, nota = 9, andamento = 100, inscricao = new DateTime(2024, 3, 1), inicio = new DateTime(2024, 3, 2), conclusao = (DateTime?)new DateTime(2024, 3, 10), niveis = niveisDaAna, diretoria = "Diretoria X" });
                conexao.Execute(registro, new { d.IdCurso, idTurma, idUsuario = d.IdBruno, registro = new DateTime(2024, 3, 5), status = 2, publico = 1, certificado = 0, nota = (int?)null, andamento = 40, inscricao = new DateTime(2024, 3, 4), inicio = new DateTime(2024, 3, 5), conclusao = (DateTime?)null, niveis = "Diretoria Z|Depto W", diretoria = "Diretoria Z" });
            }
            return d;
        }

        private static void Configurar(bool novo, bool desempenho = false)
        {
            using (var conexao = Conexao())
            {
                conexao.Execute("UPDATE Configuracao SET Valor = @v WHERE Nome = 'UsoFlagRelatorioCursoOnLineUsuarioNovo'", new { v = novo ? "TRUE" : "FALSE" });
                conexao.Execute("UPDATE Configuracao SET Valor = @v WHERE Nome = 'UtilizarNovoProcessamentoRelatorioCursoOnlineUsuarios'", new { v = desempenho ? "TRUE" : "FALSE" });
            }
        }

        private TarefasInformacaoDTO Executar(Enumeradores.TipoDeConteudo visao, string parametros, int idUsuario)
        {
            int idTarefa;
            using (var conexao = Conexao())
            {
                conexao.Execute("INSERT INTO TarefasInformacao (Estado, TipoDaTarefa, TipoDeOperacao, TipoDeConteudo, Parametros, IdUsuario, IdIdioma) VALUES (1, 1, 5, @visao, @parametros, @idUsuario, 1)", new { visao = (int)visao, parametros, idUsuario });
                idTarefa = conexao.ExecuteScalar<int>("SELECT MAX(Id) FROM TarefasInformacao");
            }
            var servico = _programa.Container.Resolve<ServicoDeRelatorios>();
            servico.OnStart();
            try
            {
                for (var tentativa = 0; tentativa < 600; tentativa++)
                {
                    using (var conexao = Conexao())
                    {
                        var tarefa = conexao.QuerySingle<TarefasInformacaoDTO>("SELECT * FROM TarefasInformacao WHERE Id = @idTarefa", new { idTarefa });
                        if (tarefa.Estado != Enumeradores.EstadoDaOperacao.Aguardando && tarefa.Estado != Enumeradores.EstadoDaOperacao.Executando)
                            return tarefa;
                    }
                    Thread.Sleep(500);
                }
                throw new TimeoutException("A tarefa " + idTarefa + " não terminou.");
            }
            finally
            {
                servico.OnStop();
            }
        }

        private static ExcelWorksheet Planilha(TarefasInformacaoDTO tarefa)
        {
            Assert.True(Enumeradores.EstadoDaOperacao.ExecucaoConcluida == tarefa.Estado, tarefa.MensagemDeExecucao);
            var link = new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(tarefa.IdentificadorBlob).UrlDownload;
            return new ExcelPackage(new MemoryStream(new WebClient().DownloadData(link))).Workbook.Worksheets[1];
        }

        private static string Filtro(Dados d, string extra = "") => "{\"IdUsuarioLogado\":" + d.IdAna + ",\"Cursos\":[" + d.IdCurso + "]" + extra + "}";

        [Fact]
        public void TreinamentosNovoTrazUmaLinhaPorCursoComSuasContagens()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Treinamentos, Filtro(d), d.IdAna));

            Assert.Equal(d.IdCurso.ToString(), planilha.Cells["A5"].Text);
            Assert.Equal("Curso " + d.Sufixo, planilha.Cells["B5"].Text);
            Assert.Equal("02:30", planilha.Cells["G5"].Text);
            Assert.Equal("SCORM", planilha.Cells["I5"].Text);
            // obrigatórios 1, pendentes 0, inscritos 2, a iniciar 0, em andamento 1, concluídos 1, reprovados 0,
            // treinados obrigatórios 1, voluntários 0
            Assert.Equal(new object[] { "1", "0", "2", "0", "1", "1", "0", "1", "0" }, new object[] { planilha.Cells["M5"].Text, planilha.Cells["N5"].Text, planilha.Cells["O5"].Text, planilha.Cells["P5"].Text, planilha.Cells["Q5"].Text, planilha.Cells["R5"].Text, planilha.Cells["S5"].Text, planilha.Cells["T5"].Text, planilha.Cells["U5"].Text });
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void TurmasNovoTrazAsVagasDeCadaTurma()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Turmas, Filtro(d), d.IdAna));

            Assert.Equal("Curso " + d.Sufixo, planilha.Cells["B5"].Text);
            Assert.Equal("Turma 1", planilha.Cells["K5"].Text);
            Assert.Equal(new object[] { "30", "28", "2" }, new object[] { planilha.Cells["N5"].Text, planilha.Cells["O5"].Text, planilha.Cells["P5"].Text });
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void UsuariosNovoTrazUmaLinhaPorParticipante()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna));

            Assert.Equal("Ana " + d.Sufixo, planilha.Cells["O5"].Text);
            Assert.Equal("Bruno " + d.Sufixo, planilha.Cells["O6"].Text);
            Assert.Equal("Diretoria X", planilha.Cells["R5"].Text);
            Assert.Null(planilha.Cells["A7"].Value);
        }

        [Fact]
        public void TreinamentosLegadoTrazUmaLinhaPorCurso()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Treinamentos, Filtro(d), d.IdAna));

            Assert.Equal("Curso " + d.Sufixo, planilha.Cells["B5"].Text);
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void TurmasLegadoTrazUmaLinhaPorTurma()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Turmas, Filtro(d), d.IdAna));

            Assert.Equal("Turma 1", planilha.Cells["H5"].Text);
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void UsuariosLegadoTrazOsTitulosEUmaLinhaPorParticipante()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna));

            Assert.Equal("Curso", planilha.Cells["B5"].Text);
            Assert.Equal("Ana " + d.Sufixo, planilha.Cells["M6"].Text);
            Assert.Equal("Bruno " + d.Sufixo, planilha.Cells["M7"].Text);
        }
    }
}
