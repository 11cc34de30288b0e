/*
 * Holds the helpers shared by the plan report tests, plus the tests of the planned-versus-done
 * report. The helpers write plans with translated titles, plan items tied to courses, users and
 * their enrolments in those items. They then hand a report request to the report factory and
 * download the stored workbook. The tests check the title and the issue line in the requested
 * language, and one row per planned item with its enrolment counts. A direct call to the
 * repository checks how those counts are split by enrolment status.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Fabrica;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using Dapper;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// Runs a report as the service does (the factory's ExecucaoDeRelatorios) and fetches the stored
    /// file; inserts the training plans, courses and users the plan reports read.
    /// </summary>
    internal static class RelatoriosDoPAT
    {
        /// <summary>
        /// Returns an unopened connection built from the SQLServerConn connection string; callers
        /// dispose it.
        /// </summary>
        public static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        public static byte[] Gerar(Enumeradores.TipoDeOperacao tipo, string parametros, int idUsuario, out string nomeDoArquivo)
        {
            // The factory argument 0 and the RELATORIO task type yield the report execution, whose
            // Gerar builds the file and returns the name under which it can be fetched.
            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.RELATORIO);
            nomeDoArquivo = execucao.Gerar(new TarefasInformacaoDTO { TipoDaTarefa = Enumeradores.TipoDaTarefa.RELATORIO, TipoDeOperacao = tipo, Parametros = parametros, IdUsuario = idUsuario, IdIdioma = 1 });
            // Downloads the file through the download link the blob service gives for that name,
            // so the test depends on the blob storage being reachable.
            return new WebClient().DownloadData(new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nomeDoArquivo).UrlDownload);
        }

        /// <summary>
        /// Runs the insert, then reads SELECT SCOPE_IDENTITY() with a second command and returns it
        /// as an int, which callers treat as the new row's id.
        /// </summary>
        public static int Inserir(SqlConnection conexao, string insert, object valores)
        {
            conexao.Execute(insert, valores);
            return conexao.ExecuteScalar<int>("SELECT SCOPE_IDENTITY()");
        }

        /// <summary>
        /// Derives login, email and registration from the name: for "Ana 1a2b3c4d" the login is
        /// "Ana1a2b3c4d" and the registration is "M1a2b3c4d", the last word after an "M", which is
        /// why reports show "M" plus the suffix.
        /// </summary>
        public static int Usuario(SqlConnection conexao, string nome, int status = 1) =>
            Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Email, Matricula, Status) VALUES (@nome, @login, @email, @matricula, @status)",
                new { nome, login = nome.Replace(" ", ""), email = nome.Replace(" ", "") + "@exemplo.com", matricula = "M" + nome.Split(' ').Last(), status });

        public static int Curso(SqlConnection conexao, string titulo, string tipo) =>
            Inserir(conexao, "INSERT INTO Curso (Titulo, Tipo) VALUES (@titulo, @tipo)", new { titulo, tipo });

        /// <summary>
        /// A plan titled in the given languages (id, title).
        /// </summary>
        public static int Plano(SqlConnection conexao, params (int idIdioma, string titulo)[] titulos)
        {
            // The PAT row takes only default values; the titles live in PATTraducao, one row per
            // language given.
            var idPAT = Inserir(conexao, "INSERT INTO PAT DEFAULT VALUES", null);
            foreach (var (idIdioma, titulo) in titulos)
            {
                conexao.Execute("INSERT INTO PATTraducao (IdPAT, IdIdioma, Titulo) VALUES (@idPAT, @idIdioma, @titulo)", new { idPAT, idIdioma, titulo });
            }
            return idPAT;
        }

        /// <summary>
        /// The defaults give a technical, internal, non-legal item.
        /// </summary>
        public static int Item(SqlConnection conexao, int idPAT, int idCurso, string titulo, string categoria = "Técnico", string tipoInstrucao = "Interno", bool treinamentoLegal = false) =>
            Inserir(conexao, "INSERT INTO PATLNT (IdPAT, IdCurso, Titulo, Categoria, TipoInstrucao, TreinamentoLegal) VALUES (@idPAT, @idCurso, @titulo, @categoria, @tipoInstrucao, @treinamentoLegal)",
                new { idPAT, idCurso, titulo, categoria, tipoInstrucao, treinamentoLegal });

        /// <summary>
        /// Status is the raw enrolment status number; the test class names the numbers it uses.
        /// </summary>
        public static void Inscricao(SqlConnection conexao, int idPATLNT, int idUsuario, int status) =>
            conexao.Execute("INSERT INTO CursosPatLevantamento (IdPATLNT, IdUsuario, Status) VALUES (@idPATLNT, @idUsuario, @status)", new { idPATLNT, idUsuario, status });
    }

    [Collection("Programa")]
    public class RelatorioPrevistoRealizadoTests
    {
        /// <summary>
        /// Enrolment status numbers written to CursosPatLevantamento; the tests take their meaning
        /// from these names.
        /// </summary>
        private const int Inscrito = 1, EmAndamento = 2, Concluido = 3, Reprovado = 4, Pendente = 8;

        [Fact]
        public void OPlanoTrazCadaItemPrevistoComOQueFoiRealizado()
        {
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idPAT, idItem1, idItem2, idCurso1, idCurso2, idUsuario;
            using (var conexao = RelatoriosDoPAT.Conexao())
            {
                idUsuario = RelatoriosDoPAT.Usuario(conexao, "Ana " + sufixo);
                var idBruno = RelatoriosDoPAT.Usuario(conexao, "Bruno " + sufixo);
                var idCarla = RelatoriosDoPAT.Usuario(conexao, "Carla " + sufixo);
                idCurso1 = RelatoriosDoPAT.Curso(conexao, "Segurança " + sufixo, "Online");
                idCurso2 = RelatoriosDoPAT.Curso(conexao, "Liderança " + sufixo, "Presencial");
                idPAT = RelatoriosDoPAT.Plano(conexao, (1, "Plano " + sufixo), (2, "Plan " + sufixo));
                idItem1 = RelatoriosDoPAT.Item(conexao, idPAT, idCurso1, "NR-10 " + sufixo, "Técnico", "Interno", true);
                idItem2 = RelatoriosDoPAT.Item(conexao, idPAT, idCurso2, "Gestores " + sufixo, "Comportamental", "Externo");
                // Three enrolments in the first item, one per status, expected as the totals 3, 1,
                // 1, 1; the second item has none and shows zeros.
                RelatoriosDoPAT.Inscricao(conexao, idItem1, idUsuario, Concluido);
                RelatoriosDoPAT.Inscricao(conexao, idItem1, idBruno, Reprovado);
                RelatoriosDoPAT.Inscricao(conexao, idItem1, idCarla, Inscrito);
            }

            // The JSON filter names the plan and language 1, whose title and issue text are
            // Portuguese.
            var arquivo = RelatoriosDoPAT.Gerar(Enumeradores.TipoDeOperacao.RelatorioPrevistoRealizado, "{\"IdPAT\":" + idPAT + ",\"IdIdioma\":1}", idUsuario, out var nome);

            Assert.EndsWith(".xlsx", nome);
            using (var pacote = new ExcelPackage(new MemoryStream(arquivo)))
            {
                var planilha = pacote.Workbook.Worksheets[1];
                Assert.Equal("Plano " + sufixo, planilha.Cells["B1"].Value);
                Assert.StartsWith("Relatório emitido em ", (string)planilha.Cells["I1"].Value);
                // Each item is one row from row 5 down, across columns 1 to 12; booleans and
                // numbers arrive as text, so true is "True" and counts are strings.
                Assert.Equal(new object[] { idItem1.ToString(), "NR-10 " + sufixo, "Técnico", "Interno", "True", idCurso1.ToString(), "Online", "Segurança " + sufixo, "3", "1", "1", "1" },
                    Enumerable.Range(1, 12).Select(coluna => planilha.Cells[5, coluna].Value).ToArray());
                Assert.Equal(new object[] { idItem2.ToString(), "Gestores " + sufixo, "Comportamental", "Externo", "False", idCurso2.ToString(), "Presencial", "Liderança " + sufixo, "0", "0", "0", "0" },
                    Enumerable.Range(1, 12).Select(coluna => planilha.Cells[6, coluna].Value).ToArray());
                // Nothing follows the two items.
                Assert.Null(planilha.Cells["A7"].Value);
            }
        }

        [Fact]
        public void OTituloDoPlanoEORotuloSaemNoIdiomaPedido()
        {
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idPAT, idUsuario;
            using (var conexao = RelatoriosDoPAT.Conexao())
            {
                idUsuario = RelatoriosDoPAT.Usuario(conexao, "Ana " + sufixo);
                idPAT = RelatoriosDoPAT.Plano(conexao, (1, "Plano " + sufixo), (2, "Plan " + sufixo));
            }

            // Language 2 picks the plan's other title and, judging by the expected label, the
            // English issue line.
            var arquivo = RelatoriosDoPAT.Gerar(Enumeradores.TipoDeOperacao.RelatorioPrevistoRealizado, "{\"IdPAT\":" + idPAT + ",\"IdIdioma\":2}", idUsuario, out _);

            using (var pacote = new ExcelPackage(new MemoryStream(arquivo)))
            {
                var planilha = pacote.Workbook.Worksheets[1];
                Assert.Equal("Plan " + sufixo, planilha.Cells["B1"].Value);
                Assert.StartsWith("Report issued on ", (string)planilha.Cells["I1"].Value);
                // A plan without planned items leaves one blank row under the header.
                Assert.Null(planilha.Cells["A5"].Value);
            }
        }

        [Fact]
        public void InscritosSaoPendentesMaisConcluidosMaisReprovadosSoDoItemDoPlano()
        {
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idPAT, idItem;
            using (var conexao = RelatoriosDoPAT.Conexao())
            {
                var idCurso = RelatoriosDoPAT.Curso(conexao, "Excel " + sufixo, "Online");
                idPAT = RelatoriosDoPAT.Plano(conexao, (1, "Plano " + sufixo));
                idItem = RelatoriosDoPAT.Item(conexao, idPAT, idCurso, "Planilhas " + sufixo);
                // A second plan with its own item on the same course; its enrolment must not be
                // counted for the first plan.
                var idOutroItem = RelatoriosDoPAT.Item(conexao, RelatoriosDoPAT.Plano(conexao, (1, "Outro " + sufixo)), idCurso, "Outro " + sufixo);
                foreach (var status in new[] { Inscrito, EmAndamento, Pendente, Concluido, Concluido, Reprovado })
                {
                    // Each student gets a distinct name made from the status number plus the
                    // suffix.
                    RelatoriosDoPAT.Inscricao(conexao, idItem, RelatoriosDoPAT.Usuario(conexao, "Aluno " + status + sufixo), status);
                }
                RelatoriosDoPAT.Inscricao(conexao, idOutroItem, RelatoriosDoPAT.Usuario(conexao, "Outro " + sufixo), Concluido);
            }

            // Calls the repository query behind the report directly, with a null constructor
            // argument, and expects a single row because the plan has one item.
            var linha = new RepositorioPAT(null).GerarDadosRelatorioPrevistoRealizado(new FiltroRelatorioPrevistoRealizadoDTO { IdPAT = idPAT }).Single();

            Assert.Equal(idItem, linha.IdPATLNT);
            // Six enrolments: Inscrito, EmAndamento and Pendente give 3 pending, the two Concluido
            // give 2 and Reprovado gives 1, so 3 + 2 + 1 = 6 enrolled; the other plan's Concluido
            // is left out.
            Assert.Equal(new[] { 6, 3, 2, 1 }, new[] { linha.TotalInscritos, linha.TotalPendentes, linha.TotalComcluidos, linha.TotalReprovados });
        }
    }
}
