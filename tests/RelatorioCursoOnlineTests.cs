/*
 * Runs the online-course report end to end and checks the spreadsheets it produces. Each test
 * seeds rows with a unique suffix through Dapper, then sets the report's configuration flags with
 * Configurar. Executar then queues a report task and runs the ServicoDeRelatorios from the shared
 * Programa fixture until the task row leaves the waiting and running states. Planilha turns the
 * finished task's blob identifier into a download link, fetches the workbook and loads it with
 * EPPlus, and each test then asserts on fixed cells or on columns found by their titles. The
 * seeding order is always InserirCursoComDoisParticipantes first, then optional extras, then
 * Configurar, then Executar.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Importacao;
using Dapper;
using ICSharpCode.SharpZipLib.Zip;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The tests in the xUnit collection named Programa share one fixture and do not run in
    /// parallel with each other, which matters because Configurar rewrites global rows of
    /// Configuracao that every report run reads.
    /// </summary>
    [Collection("Programa")]
    public class RelatorioCursoOnlineTests
    {
        /// <summary>
        /// The shared fixture; Executar uses only its Container, to resolve the report service.
        /// </summary>
        private readonly Programa _programa;

        public RelatorioCursoOnlineTests(Programa programa)
        {
            _programa = programa;
        }

        /// <summary>
        /// A new, unopened connection built from the SQLServerConn connection string of the
        /// application configuration; Dapper opens and closes it around each command, and every
        /// caller disposes it with using.
        /// </summary>
        private static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        /// <summary>
        /// The ids of one seeded scenario, read back after the inserts because the INSERT
        /// statements do not return them.
        /// </summary>
        private class Dados
        {
            /// <summary>
            /// Eight hex characters of a new Guid, appended to every name, login and title so that
            /// lookups by Login or Titulo find only this run's rows in a shared database.
            /// </summary>
            public string Sufixo;
            public int IdCurso;
            public int IdAna;
            public int IdBruno;
        }

        /// <summary>
        /// A course with one class and two learners: Ana (mandatory; document, civil name, sex and
        /// admission date filled) completed it on 10/03/2024 with a certificate, Bruno (voluntary)
        /// started it on 05/03/2024 and is still on it.
        /// </summary>
        private static Dados InserirCursoComDoisParticipantes(string niveisDaAna = "Diretoria X|Depto Y")
        {
            // "N" formats the Guid as 32 hex digits without hyphens, and the first eight are kept.
            var d = new Dados { Sufixo = Guid.NewGuid().ToString("N").Substring(0, 8) };
            using (var conexao = Conexao())
            {
                // Ana gets document, civil name, sex and admission date while Bruno gets NULLs, so
                // the Usuarios tests can check both filled and empty or fallback cells, such as
                // Bruno's name standing in the "Nome civil" column.
                conexao.Execute("INSERT INTO Usuario (Nome, Login, Email, Matricula, Status, Documento, NomeCivil, Sexo, DataAdmissao) VALUES (@ana, @ana, 'ana@x', 'M1', 1, '123', 'Ana Civil', 1, @admissao), (@bruno, @bruno, 'bruno@x', 'M2', 2, NULL, NULL, NULL, NULL)", new { ana = "Ana " + d.Sufixo, bruno = "Bruno " + d.Sufixo, admissao = new DateTime(2020, 2, 3) });
                // The logins are unique per run because of the suffix, so ExecuteScalar returns
                // exactly this run's user.
                d.IdAna = conexao.ExecuteScalar<int>("SELECT Id FROM Usuario WHERE Login = @l", new { l = "Ana " + d.Sufixo });
                d.IdBruno = conexao.ExecuteScalar<int>("SELECT Id FROM Usuario WHERE Login = @l", new { l = "Bruno " + d.Sufixo });
                // CargaHoraria 2.5 is the value the Treinamentos test expects as "02:30", 2.5
                // hours being 2 h 30 min.
                conexao.Execute("INSERT INTO CursoOnline (Titulo, CargaHoraria, IdIdioma, Instituicao, Tipo, CursoStatus, Grupo) VALUES (@titulo, 2.5, 1, 'Escola', 1, 'Publicado', 'Grupo A')", new { titulo = "Curso " + d.Sufixo });
                d.IdCurso = conexao.ExecuteScalar<int>("SELECT Id FROM CursoOnline WHERE Titulo = @t", new { t = "Curso " + d.Sufixo });
                // The class has 30 places and two learners, so the Turmas test expects 30 places,
                // 28 free and 2 enrolled.
                conexao.Execute("INSERT INTO TurmaOnline (IdCursoOnline, Nome, DataInicial, DataFinal, QuantidadeDeVagas) VALUES (@IdCurso, 'Turma 1', @ini, @fim, 30)", new { d.IdCurso, ini = new DateTime(2024, 3, 1), fim = new DateTime(2024, 3, 31) });
                // The class is looked up by course alone, which is unambiguous only because it is
                // the course's only class at this point; a second class is added later by one
                // test.
                var idTurma = conexao.ExecuteScalar<int>("SELECT Id FROM TurmaOnline WHERE IdCursoOnline = @IdCurso", new { d.IdCurso });
                // One statement serves both learners: language 1, round 1 and status 6 for surveys
                // and post-assessments are shared, and everything else comes from the parameters.
                const string registro = "INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, StatusDoCertificado, StatusDasPesquisas, StatusDasAvaliacoesPos, Nota, Andamento, DataInscricao, DataDeInicio, DataDeConclusao, DepartamentoNiveis, NomeDoDepartamento) " +
                                        "VALUES (@IdCurso, @idTurma, @idUsuario, 1, 1, '1', @registro, @status, @publico, @certificado, 6, 6, @nota, @andamento, @inscricao, @inicio, @conclusao, @niveis, @diretoria)";
                // Ana's record: registered and concluded on 10/03/2024, status 3, target audience
                // 0, certificate 1, grade 9 and progress 100. The pipe-separated path in
                // niveisDaAna is read back by the Usuarios tests as one column per level, for
                // example "Diretoria X" and "Depto Y".
                conexao.Execute(registro, new { d.IdCurso, idTurma, idUsuario = d.IdAna, registro = new DateTime(2024, 3, 10), status = 3, publico = 0, certificado = 1, nota = 9, andamento = 100, inscricao = new DateTime(2024, 3, 1), inicio = new DateTime(2024, 3, 2), conclusao = (DateTime?)new DateTime(2024, 3, 10), niveis = niveisDaAna, diretoria = "Diretoria X" });
                // Bruno's record: status 2, audience 1, progress 40, no grade and no conclusion
                // date. The casts are needed because an anonymous type property cannot be
                // initialised with an untyped null.
                conexao.Execute(registro, new { d.IdCurso, idTurma, idUsuario = d.IdBruno, registro = new DateTime(2024, 3, 5), status = 2, publico = 1, certificado = 0, nota = (int?)null, andamento = 40, inscricao = new DateTime(2024, 3, 4), inicio = new DateTime(2024, 3, 5), conclusao = (DateTime?)null, niveis = "Diretoria Z|Depto W", diretoria = "Diretoria Z" });
            }
            return d;
        }

        /// <summary>
        /// Gives Ana a position in a new company, with a cost centre, a job level and a leader, a
        /// responsible body, and assessment averages with decimals.
        /// </summary>
        private static void PosicionarAna(Dados d)
        {
            using (var conexao = Conexao())
            {
                // The value Inserir returns is used as the new row's id throughout these helpers.
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + d.Sufixo });
                // The leader's document 456 and the leader's other values are what DaAna expects
                // in the leader columns.
                var idPosicaoDoLider = RelatoriosDeUsuarios.Usuario(conexao, "Lider " + d.Sufixo, idEmpresa, documento: "456").idPosicao;
                // Ana's position points to the leader's position through IdPosicaoPai, and the
                // cost centre and job level are created inline so that their ids are set in the
                // same insert.
                var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdEmpresa = idEmpresa, IdPosicaoPai = idPosicaoDoLider, IdUsuario = d.IdAna,
                    IdCentroCusto = RelatoriosDeUsuarios.Inserir(conexao, "CentroCusto", new { Nome = "CC " + d.Sufixo }), IdNivelCargo = RelatoriosDeUsuarios.Inserir(conexao, "NivelCargo", new { Nome = "Pleno " + d.Sufixo }) });
                // A responsible body with a translation in language 1; its Descricao is the third
                // value of DaAna.
                var idOrgao = RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavel", new { Codigo = 12 });
                RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavelTraducao", new { IdOrgaoResponsavel = idOrgao, IdIdioma = 1, Descricao = "Órgão " + d.Sufixo });
                // Ana's user row points to her new position and body only after both exist.
                conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao, IdOrgaoResponsavel = @idOrgao WHERE Id = @IdAna", new { idPosicao, idOrgao, d.IdAna });
                // Both of Ana's averages have two decimals, and DaAna formats them with F2 in the
                // current culture to match the cell text.
                conexao.Execute("UPDATE CursoOnlineUsuario SET MediaPre = 62.75, MediaPos = 75.25 WHERE IdUsuario = @IdAna", new { d.IdAna });
            }
        }

        /// <summary>
        /// Gives Bruno, after his record, an older one of the same round with the given status, and
        /// Ana, alone, a post-assessment average of 80.
        /// </summary>
        private static void RegistroAntigoDoBrunoEMediaDaAna(Dados d, int status)
        {
            using (var conexao = Conexao())
            {
                // Copies Bruno's record with the same course, class, user and round but an earlier
                // registration date, 04/03 against 05/03, and the given status. Columns left out
                // of the copy, such as Nota, Andamento and the start and end dates, are not set.
                conexao.Execute("INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, DataInscricao) " +
                                "SELECT IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, @registro, @status, PublicoAlvo, DataInscricao FROM CursoOnlineUsuario WHERE IdUsuario = @IdBruno", new { registro = new DateTime(2024, 3, 4), status, d.IdBruno });
                // Only Ana gets MediaPos 80, so an average of 80.00 in the legacy reports shows
                // that it is taken over her record alone.
                conexao.Execute("UPDATE CursoOnlineUsuario SET MediaPos = 80 WHERE IdUsuario = @IdAna", new { d.IdAna });
            }
        }

        /// <summary>
        /// The values expected for Ana in the columns "Centro de custo", "Nível do cargo", "Fator
        /// de exposição", the four leader columns and the two averages, in that order. The legacy
        /// test skips the first value because it does not check the cost-centre column.
        /// </summary>
        private static string[] DaAna(Dados d) => new[] { "CC " + d.Sufixo, "Pleno " + d.Sufixo, "Órgão " + d.Sufixo, "456", "MLider" + d.Sufixo, "Lider " + d.Sufixo, "lider" + d.Sufixo + "@exemplo.com", 62.75m.ToString("F2"), 75.25m.ToString("F2") };

        /// <summary>
        /// Only UPDATEs are issued, so the three settings rows must already exist; each is set to
        /// upper-case TRUE or FALSE. Every test calls this, because an earlier test may have left
        /// other values behind.
        /// </summary>
        private static void Configurar(bool novo, bool desempenho = false, bool novosCamposDeData = false)
        {
            using (var conexao = Conexao())
            {
                conexao.Execute("UPDATE Configuracao SET Valor = @v WHERE Nome = 'UsoNovosCamposDataRelatorioCursoOnline'", new { v = novosCamposDeData ? "TRUE" : "FALSE" });
                conexao.Execute("UPDATE Configuracao SET Valor = @v WHERE Nome = 'UsoFlagRelatorioCursoOnLineUsuarioNovo'", new { v = novo ? "TRUE" : "FALSE" });
                conexao.Execute("UPDATE Configuracao SET Valor = @v WHERE Nome = 'UtilizarNovoProcessamentoRelatorioCursoOnlineUsuarios'", new { v = desempenho ? "TRUE" : "FALSE" });
            }
        }

        /// <summary>
        /// Queues a task for the given content type and runs the service until the task ends. The
        /// task's id is read back as the highest id in the table, so no other task may be inserted
        /// between these two statements.
        /// </summary>
        private TarefasInformacaoDTO Executar(Enumeradores.TipoDeConteudo visao, string parametros, int idUsuario)
        {
            int idTarefa;
            using (var conexao = Conexao())
            {
                conexao.Execute("INSERT INTO TarefasInformacao (Estado, TipoDaTarefa, TipoDeOperacao, TipoDeConteudo, Parametros, IdUsuario, IdIdioma) VALUES (1, 1, 5, @visao, @parametros, @idUsuario, 1)", new { visao = (int)visao, parametros, idUsuario });
                idTarefa = conexao.ExecuteScalar<int>("SELECT MAX(Id) FROM TarefasInformacao");
            }
            // The service is started only after the task row exists, and the finally block stops
            // it whether the task finished, failed or timed out.
            var servico = _programa.Container.Resolve<ServicoDeRelatorios>();
            servico.OnStart();
            try
            {
                // 2400 attempts, 500 ms apart, allow about 20 minutes before the TimeoutException;
                // each poll opens a fresh connection.
                for (var tentativa = 0; tentativa < 2400; tentativa++)
                {
                    using (var conexao = Conexao())
                    {
                        var tarefa = conexao.QuerySingle<TarefasInformacaoDTO>("SELECT * FROM TarefasInformacao WHERE Id = @idTarefa", new { idTarefa }, commandTimeout: 600);
                        // Any state other than Aguardando or Executando ends the wait, failures
                        // included; Planilha then tells success from failure.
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

        /// <summary>
        /// Asserts that the task completed, showing MensagemDeExecucao if it did not, then
        /// downloads the whole blob into memory and opens the first worksheet.
        /// </summary>
        private static ExcelWorksheet Planilha(TarefasInformacaoDTO tarefa)
        {
            Assert.True(Enumeradores.EstadoDaOperacao.ExecucaoConcluida == tarefa.Estado, tarefa.MensagemDeExecucao);
            var link = new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(tarefa.IdentificadorBlob).UrlDownload;
            return new ExcelPackage(new MemoryStream(new WebClient().DownloadData(link))).Workbook.Worksheets[1];
        }

        /// <summary>
        /// Copies one zip entry into memory and rewinds the copy, so that ZipFile or ExcelPackage
        /// reads it from the first byte.
        /// </summary>
        private static MemoryStream Extrair(ZipFile zip, string nome)
        {
            var arquivo = new MemoryStream();
            // GetEntry looks the name up exactly; the callers pass entry names the zip has already
            // been asserted to contain.
            zip.GetInputStream(zip.GetEntry(nome)).CopyTo(arquivo);
            arquivo.Position = 0;
            return arquivo;
        }

        /// <summary>
        /// Builds the filter JSON by concatenation: with IdAna 7 and IdCurso 3 it gives
        /// {"IdUsuarioLogado":7,"Cursos":[3]}. A non-empty extra must begin with a comma. Tests add
        /// a course by replacing the only "]" in the result.
        /// </summary>
        private static string Filtro(Dados d, string extra = "") => "{\"IdUsuarioLogado\":" + d.IdAna + ",\"Cursos\":[" + d.IdCurso + "]" + extra + "}";

        [Fact]
        public void TreinamentosNovoTrazUmaLinhaPorCursoComSuasContagens()
        {
            var d = InserirCursoComDoisParticipantes();
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Treinamentos, Filtro(d), d.IdAna));

            // Rows 1 to 4 hold the heading, and the first data row is 5.
            Assert.Equal(d.IdCurso.ToString(), planilha.Cells["A5"].Text);
            Assert.Equal("Curso " + d.Sufixo, planilha.Cells["B5"].Text);
            Assert.Equal("02:30", planilha.Cells["G5"].Text);
            // The course was inserted with Tipo 1.
            Assert.Equal("SCORM", planilha.Cells["I5"].Text);
            // obrigatórios 1, pendentes 0, inscritos 2, a iniciar 0, em andamento 1, concluídos 1, reprovados 0,
            // treinados obrigatórios 1, voluntários 0
            Assert.Equal(new object[] { "1", "0", "2", "0", "1", "1", "0", "1", "0" }, new object[] { planilha.Cells["M5"].Text, planilha.Cells["N5"].Text, planilha.Cells["O5"].Text, planilha.Cells["P5"].Text, planilha.Cells["Q5"].Text, planilha.Cells["R5"].Text, planilha.Cells["S5"].Text, planilha.Cells["T5"].Text, planilha.Cells["U5"].Text });
            // An empty A6 shows that the filter kept only the seeded course.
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
            // Places 30, available 28 and enrolled 2, because 30 − 2 = 28.
            Assert.Equal(new object[] { "30", "28", "2" }, new object[] { planilha.Cells["N5"].Text, planilha.Cells["O5"].Text, planilha.Cells["P5"].Text });
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void UsuariosNovoTrazUmaLinhaPorParticipante()
        {
            var d = InserirCursoComDoisParticipantes();
            using (var conexao = Conexao())
            {
                // Ana's round is in the path's second level, Bruno's in its first, Carla's has no path.
                conexao.Execute("UPDATE CursoOnlineUsuario SET NomeDoDepartamento = 'Depto Y' WHERE IdUsuario = @IdAna", new { d.IdAna });
                // Bruno's path is cut to one level, so his second level column is expected to be
                // empty.
                conexao.Execute("UPDATE CursoOnlineUsuario SET DepartamentoNiveis = 'Diretoria Z', NomeDoDepartamento = 'Diretoria Z' WHERE IdUsuario = @IdBruno", new { d.IdBruno });
                var idCarla = RelatoriosDeUsuarios.Usuario(conexao, "Carla " + d.Sufixo).id;
                // Carla's record copies Bruno's, but DepartamentoNiveis and NomeDoDepartamento are
                // left out of the copy, so both of her level cells are expected to be empty.
                conexao.Execute("INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, DataInscricao) " +
                                "SELECT IdCursoOnline, IdTurmaOnline, @idCarla, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, DataInscricao FROM CursoOnlineUsuario WHERE IdUsuario = @IdBruno", new { idCarla, d.IdBruno });
            }
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna));

            Assert.Equal("Ana " + d.Sufixo, planilha.Cells["O5"].Text);
            Assert.Equal("Bruno " + d.Sufixo, planilha.Cells["O6"].Text);
            Assert.Equal("Carla " + d.Sufixo, planilha.Cells["O7"].Text);
            // Columns R and S hold the first and second level of each learner's path, in rows 5 to
            // 7.
            Assert.Equal(new[] { "Diretoria X", "Depto Y", "Diretoria Z", "", "", "" }, new[] { "R5", "S5", "R6", "S6", "R7", "S7" }.Select(celula => planilha.Cells[celula].Text));
            Assert.Null(planilha.Cells["A8"].Value);
        }

        [Fact]
        public void TreinamentosLegadoTrazUmaLinhaPorCurso()
        {
            var d = InserirCursoComDoisParticipantes();
            // Bruno's older record has status 1 and his newer one status 2.
            RegistroAntigoDoBrunoEMediaDaAna(d, 1);
            // The legacy path is chosen by setting the "new" flag to false.
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Treinamentos, Filtro(d), d.IdAna));

            Assert.Equal("Curso " + d.Sufixo, planilha.Cells["B5"].Text);
            // Bruno's latest record is the newest-dated one: to start 0, in progress 1; the average is Ana's alone
            Assert.Equal(new[] { "0", "1", 80m.ToString("F2") }, new[] { "N5", "O5", "U5" }.Select(celula => planilha.Cells[celula].Text));
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void TurmasLegadoTrazUmaLinhaPorTurma()
        {
            var d = InserirCursoComDoisParticipantes();
            // Status 12 on Bruno's older record yields the same counts as status 1 in the
            // Treinamentos test, so only his newest-dated record is expected to count, whatever
            // the older one's status.
            RegistroAntigoDoBrunoEMediaDaAna(d, 12);
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Turmas, Filtro(d), d.IdAna));

            // The legacy Turmas layout has the class name in column H, while the new layout has it
            // in column K.
            Assert.Equal("Turma 1", planilha.Cells["H5"].Text);
            Assert.Equal(new[] { "0", "1", 80m.ToString("F2") }, new[] { "N5", "O5", "U5" }.Select(celula => planilha.Cells[celula].Text));
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void UsuariosLegadoTrazOsTitulosEUmaLinhaPorParticipante()
        {
            var d = InserirCursoComDoisParticipantes();
            // PosicionarAna supplies the cost centre, job level, body, leader and averages that
            // the legacy columns are checked against.
            PosicionarAna(d);
            using (var conexao = Conexao())
            {
                // Ana's certificate is valid while her survey and assessment are still open.
                conexao.Execute("UPDATE CursoOnlineUsuario SET StatusDoCertificado = 2, StatusDasPesquisas = 1, StatusDasAvaliacoesPos = 1 WHERE IdUsuario = @IdAna", new { d.IdAna });
            }
            // Configurar runs after the seeding, and the report reads the flags only when Executar
            // runs.
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna));

            // In the legacy Usuarios layout the titles are on row 5 and the first learner on row
            // 6, which is why Coluna is called with 5 here.
            Assert.Equal("Curso", planilha.Cells["B5"].Text);
            // Skip(1) drops the cost centre, leaving eight values for the eight titles.
            Assert.Equal(DaAna(d).Skip(1), new[] { "Nível do cargo", "Fator de exposição", "Documento do líder", "Matrícula do líder", "Nome do líder", "E-mail do líder", "Média da avaliação pré", "Média da avaliação pós" }
                .Select(titulo => planilha.Cells[6, Coluna(planilha, titulo, 5)].Text));
            Assert.Equal("Ana " + d.Sufixo, planilha.Cells["M6"].Text);
            Assert.Equal("Bruno " + d.Sufixo, planilha.Cells["M7"].Text);
            // Sex 1 is expected as "Feminino", and the admission date 2020-02-03 is expected as
            // 03/02/2020, day first; "Em aberto" comes from the open statuses set just above.
            Assert.Equal(new[] { "123", "Feminino", "03/02/2020", "Em aberto" }, new[] { "Documento", "Sexo", "Data de admissão", "Avaliações" }.Select(titulo => planilha.Cells[6, Coluna(planilha, titulo, 5)].Text));
        }

        [Fact]
        public void UsuariosLegadoMostraComoAIniciarQuemAImportacaoRegistrouAssim()
        {
            var d = InserirCursoComDoisParticipantes();
            int idEmpresa;
            using (var conexao = Conexao())
            {
                // Bruno gets a position in a new company with its own unit and job, so that the
                // company filter can isolate him.
                idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + d.Sufixo });
                var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdEmpresa = idEmpresa, IdUsuario = d.IdBruno,
                    IdUnidade = RelatoriosDeUsuarios.Inserir(conexao, "Unidade", new { Nome = "Unidade " + d.Sufixo }), IdCargo = RelatoriosDeUsuarios.Inserir(conexao, "Cargo", new { Nome = "Cargo " + d.Sufixo }) });
                conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao WHERE Id = @IdBruno", new { idPosicao, d.IdBruno });
            }
            // Imports one participation row for Bruno with NovaRodada set, which is expected to
            // create his round 2 with the status "A iniciar".
            ImportacoesTests.Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoOnlineEParticipacao, new FiltrosImportacaoDTO { NovaRodada = true, TemplateParticipacao = ImportacoesTests.Planilha(ImportacoesTests.CabecalhoParticipacao, new object[] { "Bruno " + d.Sufixo, "Curso " + d.Sufixo, "Turma 1", "A iniciar" }) });
            Configurar(novo: false);

            // The extra text appends "IdEmpresa" to the filter JSON, so only participants of that
            // company remain.
            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d, ",\"IdEmpresa\":" + idEmpresa), d.IdAna));

            // Bruno's new round, in his position's company: the only one the company filter keeps
            Assert.Equal(new[] { "Bruno " + d.Sufixo, "2", "A iniciar", "Empresa " + d.Sufixo, "Unidade " + d.Sufixo, "Cargo " + d.Sufixo }, new[] { "Nome", "Nº da rodada", "Status", "Empresa", "Unidade", "Cargo" }.Select(titulo => planilha.Cells[6, Coluna(planilha, titulo, 5)].Text));
            // An empty A7 shows that Bruno's new round is the only row kept by the company filter.
            Assert.Equal("", planilha.Cells["A7"].Text);
        }

        [Fact]
        public void UsuariosDesempenhoComMaisLinhasQueUmArquivoGuardaOZipComoItemDaTarefa()
        {
            var d = InserirCursoComDoisParticipantes();
            // The desempenho flag turns on the other processing path, which splits a large result
            // into several files.
            Configurar(novo: true, desempenho: true);
            using (var conexao = Conexao())
            {
                // Ana's and Bruno's records doubled 18 times: 524 288 records, more than the 500 000 rows of one file.
                for (var vez = 0; vez < 18; vez++)
                {
                    // Each pass copies every record of the course, doubling the count: 2 × 2^18 =
                    // 524 288 after 18 passes. The long command timeout allows for the largest
                    // passes.
                    conexao.Execute("INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, Nota, Andamento, DataInscricao, DataDeInicio, DataDeConclusao, DepartamentoNiveis, NomeDoDepartamento) " +
                                    "SELECT IdCursoOnline, IdTurmaOnline, IdUsuario, IdIdioma, NumeroRodada, Rodada, DataDoRegistro, Status, PublicoAlvo, Nota, Andamento, DataInscricao, DataDeInicio, DataDeConclusao, DepartamentoNiveis, NomeDoDepartamento FROM CursoOnlineUsuario WHERE IdCursoOnline = @IdCurso", new { d.IdCurso }, commandTimeout: 600);
                }
            }
            // The finally block deletes all of the course's records even when an assertion fails,
            // so the half-million rows never outlive the test.
            try
            {
                var tarefa = Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna);

                Assert.True(Enumeradores.EstadoDaOperacao.ExecucaoConcluida == tarefa.Estado, tarefa.MensagemDeExecucao);
                // When the result is split, the task row itself has no blob, and the zip is
                // expected on its TarefasInformacaoItem row; QuerySingle also requires that
                // exactly one item exists.
                Assert.True(string.IsNullOrEmpty(tarefa.IdentificadorBlob));
                string item;
                using (var conexao = Conexao())
                {
                    item = conexao.QuerySingle<string>("SELECT IdentificadorBlob FROM TarefasInformacaoItem WHERE IdTarefa = @Id", new { tarefa.Id });
                }
                var link = new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(item).UrlDownload;
                using (var zip = new ZipFile(new MemoryStream(new WebClient().DownloadData(link))))
                {
                    // Sorting the entry names makes the comparison independent of the order of the
                    // entries in the archive.
                    Assert.Equal(new[] { "RelatorioCursoOnline-001.xlsx", "RelatorioCursoOnline-002.xlsx" }, zip.Cast<ZipEntry>().Select(e => e.Name).OrderBy(n => n));
                    // The first file's 500 000 rows (5..500004) are read from its sheet's dimension: EPPlus would take minutes to load them.
                    using (var primeira = new ZipFile(Extrair(zip, "RelatorioCursoOnline-001.xlsx")))
                    {
                        // Only the first 2000 characters of the first sheet's XML are read, and
                        // the dimension element is expected to lie within them.
                        var inicio = new char[2000];
                        new StreamReader(primeira.GetInputStream(primeira.GetEntry("xl/worksheets/sheet1.xml"))).Read(inicio, 0, inicio.Length);
                        // A1 to row 500004 means 4 heading rows plus 500 000 data rows, from 5 to
                        // 500004.
                        Assert.Matches("<dimension ref=\"A1:[A-Z]+500004\"", new string(inicio));
                    }
                    var segunda = new ExcelPackage(Extrair(zip, "RelatorioCursoOnline-002.xlsx")).Workbook.Worksheets[1];
                    // The second file holds the remaining 524 288 − 500 000 = 24 288 records in
                    // rows 5 to 24 292, so cell (24292, 15) in column O is the last learner and
                    // the row below it is empty.
                    Assert.Equal(new object[] { "Bruno " + d.Sufixo, "Bruno " + d.Sufixo, null }, new[] { segunda.Cells["O5"].Value, segunda.Cells[24292, 15].Value, segunda.Cells[24293, 15].Value });
                }
            }
            finally
            {
                using (var conexao = Conexao())
                {
                    conexao.Execute("DELETE FROM CursoOnlineUsuario WHERE IdCursoOnline = @IdCurso", new { d.IdCurso }, commandTimeout: 600);
                }
            }
        }

        /// <summary>
        /// Scans the title row, row 4 by default and row 5 for the legacy Usuarios layout, from
        /// column 1 to the sheet's last used column, and returns the first column whose text equals
        /// the title. First throws if no title matches, which fails the test.
        /// </summary>
        private static int Coluna(ExcelWorksheet planilha, string titulo, int linhaDosTitulos = 4) => Enumerable.Range(1, planilha.Dimension.End.Column).First(coluna => planilha.Cells[linhaDosTitulos, coluna].Text == titulo);

        [Fact]
        public void UsuariosNovoMostraOStatusASituacaoEOPublicoDeCadaParticipante()
        {
            var d = InserirCursoComDoisParticipantes();
            using (var conexao = Conexao())
            {
                // A conclusion time of 14:30 is what the "Hora de conclusão" column is expected to
                // show as 14:30:00.
                conexao.Execute("UPDATE CursoOnlineUsuario SET DataDeConclusao = @conclusao WHERE IdUsuario = @IdAna", new { conclusao = new DateTime(2024, 3, 10, 14, 30, 0), d.IdAna });
                // MotivoReprovacao 1 is expected in Bruno's "Observação" as "Reprovado por perder
                // o prazo da turma".
                conexao.Execute("UPDATE CursoOnlineUsuario SET MotivoReprovacao = 1 WHERE IdUsuario = @IdBruno", new { d.IdBruno });
            }
            PosicionarAna(d);
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna));

            // The columns are looked up once by title and reused for Ana's row 5 and Bruno's row
            // 6.
            var colunas = new[] { "Status no curso", "Situação", "Público-alvo", "Data de término", "Documento", "Nome civil", "Sexo", "Data de admissão", "Hora de conclusão", "Status do certificado", "Média geral", "Observação" }.Select(titulo => Coluna(planilha, titulo)).ToList();
            Assert.Equal(new[] { "Concluído", "Ativo", "Obrigatório", "10/03/2024", "123", "Ana Civil", "Feminino", "03/02/2020", "14:30:00", "Emitido", "42", "" }, colunas.Select(coluna => planilha.Cells[5, coluna].Text));
            Assert.Equal(new[] { "Em andamento", "Inativo", "Voluntário", "", "", "Bruno " + d.Sufixo, "", "", "", "SemCertificado", "0", "Reprovado por perder o prazo da turma" }, colunas.Select(coluna => planilha.Cells[6, coluna].Text));
            // Unlike the legacy test, this one checks all nine values, the cost centre included,
            // on Ana's row 5.
            Assert.Equal(DaAna(d), new[] { "Centro de custo", "Nível do cargo", "Fator de exposição", "Documento do líder", "Matrícula do líder", "Nome do líder", "E-mail do líder", "Média da avaliação pré", "Média da avaliação pós" }
                .Select(titulo => planilha.Cells[5, Coluna(planilha, titulo)].Text));
        }

        [Fact]
        public void UsuariosNovoFiltraOPeriodoPelaDataEscolhidaAteOFimDoUltimoDia()
        {
            var d = InserirCursoComDoisParticipantes();
            using (var conexao = Conexao())
            {
                // The 14:00 time matters: the CONCLUSAO case ends on 2024-03-10, so Ana is kept
                // only if the end date covers the whole of that day and not just its first
                // instant.
                conexao.Execute("UPDATE CursoOnlineUsuario SET DataDeConclusao = @conclusao WHERE IdUsuario = @IdAna", new { conclusao = new DateTime(2024, 3, 10, 14, 0, 0), d.IdAna });
            }
            Configurar(novo: true, novosCamposDeData: true);

            // INICIO from 03/03 keeps Bruno, who started on 05/03, and drops Ana, who started on
            // 02/03. INSCRICAO from 01/03 to 04/03 keeps both, enrolled on 01/03 and 04/03. April
            // matches nobody.
            foreach (var caso in new[] { new { periodo = "CONCLUSAO", de = "2024-03-10", ate = "2024-03-10", nomes = new[] { "Ana " + d.Sufixo } },
                                         new { periodo = "INICIO", de = "2024-03-03", ate = "2024-03-31", nomes = new[] { "Bruno " + d.Sufixo } },
                                         new { periodo = "INSCRICAO", de = "2024-03-01", ate = "2024-03-04", nomes = new[] { "Ana " + d.Sufixo, "Bruno " + d.Sufixo } },
                                         new { periodo = "INSCRICAO", de = "2024-04-01", ate = "2024-04-30", nomes = new string[0] } })
            {
                // Each case queues its own task with the same configuration and adds Periodo,
                // DataInicio and DataFim to the filter.
                var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d, ",\"Periodo\":\"" + caso.periodo + "\",\"DataInicio\":\"" + caso.de + "\",\"DataFim\":\"" + caso.ate + "\""), d.IdAna));

                // One row past the expected names is read from column O, and TakeWhile stops at
                // the first empty name. An extra learner there would be included and fail the
                // comparison, and for the empty case only row 5 is read.
                Assert.Equal(caso.nomes, Enumerable.Range(5, caso.nomes.Length + 1).Select(linha => planilha.Cells[linha, 15].Text).TakeWhile(nome => nome != ""));
            }
        }

        [Fact]
        public void TreinamentosNovoContaOsTreinadosObrigatoriosEVoluntarios()
        {
            var d = InserirCursoComDoisParticipantes();
            int idCursoB;
            using (var conexao = Conexao())
            {
                // Both learners of a copy of the course completed it, Ana as a volunteer this time.
                conexao.Execute("INSERT INTO CursoOnline (Titulo, CargaHoraria, IdIdioma, Tipo) VALUES (@titulo, 1, 1, 2)", new { titulo = "Curso " + d.Sufixo + " B" });
                // The copy's id is read back by its unique title, as the first course's id was.
                idCursoB = conexao.ExecuteScalar<int>("SELECT Id FROM CursoOnline WHERE Titulo = @titulo", new { titulo = "Curso " + d.Sufixo + " B" });
                // Both records are copied into course B with status 3, audience 1 and the start
                // date reused as the conclusion date, which makes both learners voluntary and
                // concluded there.
                conexao.Execute("INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdUsuario, IdIdioma, NumeroRodada, DataDoRegistro, Status, PublicoAlvo, DataInscricao, DataDeInicio, DataDeConclusao) " +
                                "SELECT @idCursoB, IdUsuario, IdIdioma, NumeroRodada, DataDoRegistro, 3, 1, DataInscricao, DataDeInicio, DataDeInicio FROM CursoOnlineUsuario WHERE IdCursoOnline = @IdCurso", new { idCursoB, d.IdCurso });
                // Ana failed a first round of the course she then completed: she is not pending.
                conexao.Execute("UPDATE CursoOnlineUsuario SET NumeroRodada = 2 WHERE IdCursoOnline = @IdCurso AND IdUsuario = @IdAna", new { d.IdCurso, d.IdAna });
                // The failed first round has status 4, audience 0 and is dated 03/03.
                conexao.Execute("INSERT INTO CursoOnlineUsuario (IdCursoOnline, IdUsuario, IdIdioma, NumeroRodada, DataDoRegistro, Status, PublicoAlvo, DataInscricao) VALUES (@IdCurso, @IdAna, 1, 1, @registro, 4, 0, @registro)", new { d.IdCurso, d.IdAna, registro = new DateTime(2024, 3, 3) });
            }
            Configurar(novo: true);

            // The Replace adds course B's id inside the Cursos array, giving two courses in the
            // filter.
            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Treinamentos, Filtro(d).Replace("]", "," + idCursoB + "]"), d.IdAna));

            // obrigatórios, pendentes, inscritos, concluídos, treinados obrigatórios, voluntários
            Assert.Equal(new[] { "1", "0", "2", "1", "1", "0" }, new[] { "M5", "N5", "O5", "R5", "T5", "U5" }.Select(celula => planilha.Cells[celula].Text));
            Assert.Equal("Curso " + d.Sufixo + " B", planilha.Cells["B6"].Text);
            // Course B has no mandatory learners, two enrolled, two concluded and both counted as
            // voluntary trained.
            Assert.Equal(new[] { "0", "0", "2", "2", "0", "2" }, new[] { "M6", "N6", "O6", "R6", "T6", "U6" }.Select(celula => planilha.Cells[celula].Text));
        }

        [Fact]
        public void UsuariosNovoMostraAQuemTemRestricaoDeEmpresaSoOsParticipantesDelas()
        {
            var d = InserirCursoComDoisParticipantes();
            using (var conexao = Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + d.Sufixo });
                var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdEmpresa = idEmpresa, IdUsuario = d.IdAna });
                conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao WHERE Id = @IdAna", new { idPosicao, d.IdAna });
                // Ana, the logged-in user of the filter, is restricted to the new company, which
                // only her position belongs to.
                RelatoriosDeUsuarios.Inserir(conexao, "UsuarioRestricaoEmpresa", new { IdUsuario = d.IdAna, IdEmpresa = idEmpresa });
            }
            Configurar(novo: true);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Usuarios, Filtro(d), d.IdAna));

            // Bruno has no position in that company, so only Ana's row remains and O6 is empty.
            Assert.Equal(new[] { "Ana " + d.Sufixo, "" }, new[] { "O5", "O6" }.Select(celula => planilha.Cells[celula].Text));
        }

        [Fact]
        public void TurmasLegadoTrazCadaTurmaMesmoSemParticipantesESoCursosComTurma()
        {
            var d = InserirCursoComDoisParticipantes();
            int idSemTurma;
            using (var conexao = Conexao())
            {
                // A second class of the same course, with 10 places and no learners, dated April.
                conexao.Execute("INSERT INTO TurmaOnline (IdCursoOnline, Nome, DataInicial, DataFinal, QuantidadeDeVagas) VALUES (@IdCurso, 'Turma 2', @ini, @fim, 10)", new { d.IdCurso, ini = new DateTime(2024, 4, 1), fim = new DateTime(2024, 4, 30) });
                // A course without any class, added to the filter to show that the legacy Turmas
                // report leaves it out.
                conexao.Execute("INSERT INTO CursoOnline (Titulo, CargaHoraria, IdIdioma, Tipo) VALUES (@titulo, 1, 1, 1)", new { titulo = "Curso " + d.Sufixo + " sem turma" });
                idSemTurma = conexao.ExecuteScalar<int>("SELECT Id FROM CursoOnline WHERE Titulo = @titulo", new { titulo = "Curso " + d.Sufixo + " sem turma" });
            }
            Configurar(novo: false);

            var planilha = Planilha(Executar(Enumeradores.TipoDeConteudo.Turmas, Filtro(d).Replace("]", "," + idSemTurma + "]"), d.IdAna));

            // Two class rows and nothing on row 7: the course without a class gives no row.
            Assert.Equal(new[] { "Turma 1", "Turma 2", "" }, new[] { "H5", "H6", "A7" }.Select(celula => planilha.Cells[celula].Text));
            // vagas, vagas disponíveis and inscritos of the class with no learner
            Assert.Equal(new[] { "10", "10", "0" }, new[] { "K6", "L6", "M6" }.Select(celula => planilha.Cells[celula].Text));
        }
    }
}
