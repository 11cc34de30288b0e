/*
 * Seeds rows directly in SQL Server with Dapper and runs the report through the execution the
 * factory builds for reports. It then downloads the resulting workbook from Azure blob storage and
 * checks its cells. Gerar rewrites the QuantidadeDeLinhasPorArquivoCSV setting first, so each test
 * controls how many data rows one sheet holds before the report starts. Every test tags its rows
 * with a random eight-character suffix, so names and filters reach only its own data in a shared
 * database. Row 1 carries the issue text in K1, and data starts on row 4 for the target audience
 * report and on row 5 for the others.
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
using Dapper;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The training plan, target audience and course-content links reports through
    /// ExecucaoDeRelatorios as the factory builds it. The plan and the links are written as CSV
    /// files of at most QuantidadeDeLinhasPorArquivoCSV lines, one sheet each.
    /// </summary>
    [Collection("Programa")]
    public class RelatoriosPlanoPublicoAlvoVinculosTests
    {
        /// <summary>
        /// Dapper opens and closes the connection around each call, so callers only dispose it with
        /// using and never call Open.
        /// </summary>
        private static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        private static int Inserir(SqlConnection conexao, string sql, object parametros = null)
        {
            // Appends a SCOPE_IDENTITY select to the same batch, so the identity generated by this
            // insert comes back as the scalar. For DEFAULT VALUES inserts the parameters simply
            // stay null.
            return conexao.ExecuteScalar<int>(sql + "; SELECT CAST(SCOPE_IDENTITY() AS INT)", parametros);
        }

        /// <summary>
        /// A user whose position has no company (so no theme for the logo).
        /// </summary>
        private static int CriarUsuario(SqlConnection conexao, string sufixo)
        {
            var idUsuario = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status) VALUES (@n, @n, 1)", new { n = "Gestor " + sufixo });
            // User and position reference each other, so the user is inserted first, then the
            // position pointing to it, and only then is the user's IdPosicao set.
            var idPosicao = Inserir(conexao, "INSERT INTO Posicao (IdUsuario) VALUES (@u)", new { u = idUsuario });
            conexao.Execute("UPDATE Usuario SET IdPosicao = @p WHERE Id = @u", new { p = idPosicao, u = idUsuario });
            return idUsuario;
        }

        private static ExcelWorkbook Gerar(Enumeradores.TipoDeOperacao operacao, string parametros, int idUsuario, int idIdioma = 1, int linhasPorArquivo = 0)
        {
            using (var conexao = Conexao())
            {
                // Delete then insert leaves exactly one row for this setting, whatever earlier
                // tests wrote; the default 0 is stored as the text "0".
                conexao.Execute("DELETE FROM Configuracao WHERE Nome = 'QuantidadeDeLinhasPorArquivoCSV'");
                conexao.Execute("INSERT INTO Configuracao (Nome, Valor) VALUES ('QuantidadeDeLinhasPorArquivoCSV', @v)", new { v = linhasPorArquivo.ToString() });
            }

            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.RELATORIO);
            // Gerar returns the blob name the report was uploaded under. The task carries the
            // operation, the JSON filters, the user and the language that selects the header
            // texts.
            var nome = execucao.Gerar(new TarefasInformacaoDTO { TipoDeOperacao = operacao, Parametros = parametros, IdUsuario = idUsuario, IdIdioma = idIdioma });
            var link = new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nome).UrlDownload;
            // The whole file is downloaded into memory and opened with EPPlus; the tests index
            // sheets from 1.
            return new ExcelPackage(new MemoryStream(new WebClient().DownloadData(link))).Workbook;
        }

        /// <summary>
        /// Reads cells 1 to colunas of one row in order. Empty cells come back as null, which the
        /// expected arrays use for blank columns.
        /// </summary>
        private static object[] Linha(ExcelWorksheet planilha, int linha, int colunas) => Enumerable.Range(1, colunas).Select(coluna => planilha.Cells[linha, coluna].Value).ToArray();

        [Fact]
        public void OPlanoDaUmaLinhaPorInscricaoEUmaAbaPorArquivo()
        {
            // Eight hex characters of a new GUID make titles, names and filters unique to this
            // run.
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario, idPAT, idCurso, idLegal;
            using (var conexao = Conexao())
            {
                idUsuario = CriarUsuario(conexao, s);
                idPAT = Inserir(conexao, "INSERT INTO PAT DEFAULT VALUES");
                // Two translations of the plan title; the task runs with language 1, so the sheets
                // must show the "Plano " title.
                conexao.Execute("INSERT INTO PATTraducao (IdPAT, IdIdioma, Titulo) VALUES (@p, 2, @en), (@p, 1, @pt)", new { p = idPAT, en = "Plan " + s, pt = "Plano " + s });
                idCurso = Inserir(conexao, "INSERT INTO Curso (Titulo) VALUES (@t)", new { t = "NR-10 " + s });
                idLegal = Inserir(conexao, "INSERT INTO PATLNT (IdPAT, IdCurso, Titulo, Categoria, TipoInstrucao, TreinamentoLegal) VALUES (@p, @c, @t, 'Segurança', 'Presencial', 1)", new { p = idPAT, c = idCurso, t = "Eletricistas " + s });
                var idOutro = Inserir(conexao, "INSERT INTO PATLNT (IdPAT, IdCurso, Titulo, TreinamentoLegal) VALUES (@p, @c, @t, 0)", new { p = idPAT, c = idCurso, t = "Supervisores " + s });
                var ana = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, Matricula, Email) VALUES (@n, @n, 1, @m, @e)", new { n = "Ana " + s, m = "A" + s, e = "ana" + s + "@x.com" });
                var bruno = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, Matricula) VALUES (@n, @n, 1, @m)", new { n = "Bruno " + s, m = "B" + s });
                var carla = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status) VALUES (@n, @n, 1)", new { n = "Carla " + s });
                // Four enrollments: bruno and ana in the legal item, ana and carla in the other.
                // The assertions map their status codes to texts: 3 Concluído, 2 Em andamento, 4
                // Reprovado, 6 Faltou.
                conexao.Execute("INSERT INTO CursosPatLevantamento (IdPATLNT, IdUsuario, Status) VALUES (@l, @b, 2), (@l, @a, 3), (@o, @a, 4), (@o, @c, 6)", new { l = idLegal, o = idOutro, a = ana, b = bruno, c = carla });
            }

            // With two lines per file, the four enrollments fill two sheets: the legal item's two
            // on the first sheet and the other item's two on the second.
            var pasta = Gerar(Enumeradores.TipoDeOperacao.RelatorioPlanoTreinamento, "{\"IdUsuarioLogado\":" + idUsuario + ",\"IdPAT\":" + idPAT + "}", idUsuario, linhasPorArquivo: 2);

            var primeira = pasta.Worksheets[1];
            Assert.StartsWith("Relatório emitido em ", (string)primeira.Cells["K1"].Value);
            Assert.Equal("Plano de treinamento", primeira.Cells["A4"].Value);
            // Ids come back as text, and TreinamentoLegal 1 shows as Sim. The first data row is
            // ana's completed enrollment, placed ahead of bruno's.
            Assert.Equal(new object[] { "Plano " + s, idLegal.ToString(), "Eletricistas " + s, "Segurança", "Presencial", "Sim", idCurso.ToString(), "NR-10 " + s, "A" + s, "Ana " + s, "ana" + s + "@x.com", "Concluído" }, Linha(primeira, 5, 12));
            Assert.Equal(new object[] { "Bruno " + s, "Em andamento" }, new[] { primeira.Cells["J6"].Value, primeira.Cells["L6"].Value });
            // An empty row 7 shows the sheet stopped at the two-line limit.
            Assert.Null(primeira.Cells["A7"].Value);
            var segunda = pasta.Worksheets[2];
            // The non-legal item was inserted without Categoria, so D5 is null and F5 reads Não.
            Assert.Equal(new object[] { "Plano " + s, "Supervisores " + s, null, "Não", "Ana " + s, "Reprovado" }, new[] { "A5", "C5", "D5", "F5", "J5", "L5" }.Select(c => segunda.Cells[c].Value).ToArray());
            Assert.Equal(new object[] { "Carla " + s, "Faltou" }, new[] { segunda.Cells["J6"].Value, segunda.Cells["L6"].Value });
            Assert.Null(segunda.Cells["A7"].Value);
            // Four lines at two per file give exactly two sheets, with no empty third one.
            Assert.Equal(2, pasta.Worksheets.Count);
        }

        [Fact]
        public void OPublicoAlvoListaOsQueAtendemAosFiltrosComSuasRegrasNoIdiomaDaTarefa()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario, antigos;
            using (var conexao = Conexao())
            {
                idUsuario = CriarUsuario(conexao, s);
                var vendas = Inserir(conexao, "INSERT INTO PublicoAlvo (Nome, Status) VALUES (@n, 1)", new { n = "Vendas " + s });
                antigos = Inserir(conexao, "INSERT INTO PublicoAlvo (Nome, Status) VALUES (@n, 0)", new { n = "Antigos " + s });
                var outro = Inserir(conexao, "INSERT INTO PublicoAlvo (Nome, Status) VALUES (@n, 1)", new { n = "Outro " + s });
                // vendas gets two mandatory and two optional rules, interleaved, to check that
                // each column keeps only its kind in insertion order. outro's rule never appears,
                // because outro is filtered out by name.
                conexao.Execute("INSERT INTO RegraDePublicoAlvo (IdPublicoAlvo, Obrigatoria, Campo, Valor) VALUES (@v, 1, 'Empresa', 'Acme'), (@v, 0, 'Cargo', 'Vendedor'), (@v, 1, 'Unidade', 'Sul'), (@v, 0, 'Cargo', 'Gerente'), (@o, 1, 'Empresa', 'Beta')", new { v = vendas, o = outro });
            }

            // The name filter "s " + s matches "Vendas " + s and "Antigos " + s but not "Outro " +
            // s. Language 2 switches the header texts to English.
            var planilha = Gerar(Enumeradores.TipoDeOperacao.RelatorioPublicoAlvo, "{\"Nome\":\"s " + s + "\"}", idUsuario, idIdioma: 2).Worksheets["PublicoAlvo"];

            Assert.StartsWith("Report issued on ", (string)planilha.Cells["K1"].Value);
            // Here the id is numeric (a double), unlike the text ids of the other reports. An
            // audience with no rules leaves both rule columns null, and status 0 reads Inativo.
            Assert.Equal(new object[] { (double)antigos, "Antigos " + s, null, null, "Inativo" }, Linha(planilha, 4, 5));
            // Mandatory rules are joined as "Campo: Valor" pairs separated by ", " in column C,
            // and optional ones in column D.
            Assert.Equal(new object[] { "Vendas " + s, "Empresa: Acme, Unidade: Sul", "Cargo: Vendedor, Cargo: Gerente", "Ativo" }, Linha(planilha, 5, 5).Skip(1).ToArray());
            Assert.Null(planilha.Cells["A6"].Value);
        }

        /// <summary>
        /// Each case adds filters to a name filter that alone matches all three audiences. Status 1
        /// keeps outro and vendas. A rule text in another case keeps only vendas. Status 0 plus a
        /// rule on Empresa keeps none, because the inactive audience has no rules and outro is
        /// active.
        /// </summary>
        [Theory]
        [InlineData("\"Status\":[1]", "Outro ", "Vendas ")]
        [InlineData("\"Regra\":\"cargo: vend\"", "Vendas ")]
        [InlineData("\"Status\":[0],\"Regra\":\"Empresa\"")]
        public void OPublicoAlvoSoTrazQuemAtendeATodosOsFiltros(string filtros, params string[] nomes)
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario;
            using (var conexao = Conexao())
            {
                idUsuario = CriarUsuario(conexao, s);
                var vendas = Inserir(conexao, "INSERT INTO PublicoAlvo (Nome, Status) VALUES (@n, 1)", new { n = "Vendas " + s });
                Inserir(conexao, "INSERT INTO PublicoAlvo (Nome, Status) VALUES (@n, 0)", new { n = "Antigos " + s });
                var outro = Inserir(conexao, "INSERT INTO PublicoAlvo (Nome, Status) VALUES (@n, 1)", new { n = "Outro " + s });
                conexao.Execute("INSERT INTO RegraDePublicoAlvo (IdPublicoAlvo, Obrigatoria, Campo, Valor) VALUES (@v, 0, 'Cargo', 'Vendedor'), (@o, 1, 'Empresa', 'Beta')", new { v = vendas, o = outro });
            }

            var planilha = Gerar(Enumeradores.TipoDeOperacao.RelatorioPublicoAlvo, "{\"Nome\":\"" + s + "\"," + filtros + "}", idUsuario).Worksheets["PublicoAlvo"];

            // Reads column B from row 4 for one row more than expected and stops at the first
            // null, so any surplus row makes the arrays differ in length.
            Assert.Equal(nomes.Select(n => n + s).ToArray(), Enumerable.Range(4, nomes.Length + 1).Select(linha => planilha.Cells[linha, 2].Value).TakeWhile(v => v != null).ToArray());
        }

        [Fact]
        public void OsVinculosDaoUmaLinhaPorCursoDoConteudoEUmaAbaPorArquivo()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario, idManual, idVideo, idOnline, idPresencial;
            using (var conexao = Conexao())
            {
                idUsuario = CriarUsuario(conexao, s);
                idManual = Inserir(conexao, "INSERT INTO Conteudo (Titulo, CategoriaUnica, Status) VALUES (@t, 'Manuais', 'Publicado')", new { t = "A Manual " + s });
                idVideo = Inserir(conexao, "INSERT INTO Conteudo (Titulo, Status) VALUES (@t, 'Rascunho')", new { t = "B Vídeo " + s });
                idOnline = Inserir(conexao, "INSERT INTO CursoOnline (Titulo) VALUES (@t)", new { t = "Online " + s });
                idPresencial = Inserir(conexao, "INSERT INTO CursoPresencial (Titulo) VALUES (@t)", new { t = "Oficina " + s });
                // The manual has two links, an online one with a date and a presencial one
                // without. The video has one online link. The two-line limit puts the manual's
                // links on the first sheet and the video's link on the second.
                conexao.Execute("INSERT INTO VinculoCursoConteudo (IdConteudo, IdCursoOnline, IdCursoPresencial, DataVinculo) VALUES (@m, @o, NULL, '2024-03-04'), (@m, NULL, @p, NULL), (@v, @o, NULL, NULL)", new { m = idManual, v = idVideo, o = idOnline, p = idPresencial });
            }

            var pasta = Gerar(Enumeradores.TipoDeOperacao.RelatorioVinculoConteudos, "{\"IdUsuarioLogado\":" + idUsuario + ",\"Conteudos\":[" + idManual + "," + idVideo + "]}", idUsuario, linhasPorArquivo: 2);

            var primeira = pasta.Worksheets["VinculosConteudos"];
            Assert.StartsWith("Relatório emitido em ", (string)primeira.Cells["K1"].Value);
            // Row 5 holds the presencial link; columns F to H are its id, its title and an empty
            // date.
            Assert.Equal(new object[] { idPresencial.ToString(), "Oficina " + s, null }, Linha(primeira, 5, 8).Skip(5).ToArray());
            // The dated online link comes second, and its date is expected in the short-date
            // format of the current culture.
            Assert.Equal(new object[] { idManual.ToString(), "A Manual " + s, "Manuais", "Publicado", "Curso online", idOnline.ToString(), "Online " + s, new DateTime(2024, 3, 4).ToShortDateString() }, Linha(primeira, 6, 8));
            Assert.Equal("Curso presencial", primeira.Cells["E5"].Value);
            Assert.Null(primeira.Cells["A7"].Value);
            // The next sheet takes the report name with an _1 suffix.
            var segunda = pasta.Worksheets["VinculosConteudos_1"];
            Assert.Equal(new object[] { idVideo.ToString(), "B Vídeo " + s, null, "Rascunho", "Curso online", idOnline.ToString(), "Online " + s, null }, Linha(segunda, 5, 8));
            Assert.Null(segunda.Cells["A6"].Value);
        }

        /// <summary>
        /// Filters that match no seeded row. Each report must still produce exactly one sheet,
        /// named as in the third value.
        /// </summary>
        [Theory]
        [InlineData(Enumeradores.TipoDeOperacao.RelatorioPlanoTreinamento, "\"IdPAT\":-1", "PlanoTreinamento")]
        [InlineData(Enumeradores.TipoDeOperacao.RelatorioVinculoConteudos, "\"Conteudos\":[-1]", "VinculosConteudos")]
        [InlineData(Enumeradores.TipoDeOperacao.RelatorioPublicoAlvo, "\"Nome\":\"nenhum publico alvo tem este nome\"", "PublicoAlvo")]
        public void UmFiltroQueNadaEncontraDaAPlanilhaSoComOCabecalho(Enumeradores.TipoDeOperacao operacao, string filtro, string aba)
        {
            int idUsuario;
            using (var conexao = Conexao())
            {
                idUsuario = CriarUsuario(conexao, Guid.NewGuid().ToString("N").Substring(0, 8));
            }

            // linhasPorArquivo stays at its default of 0 here, and a single sheet is still
            // expected.
            var pasta = Gerar(operacao, "{\"IdUsuarioLogado\":" + idUsuario + "," + filtro + "}", idUsuario);

            Assert.Equal(1, pasta.Worksheets.Count);
            var planilha = pasta.Worksheets[aba];
            Assert.NotNull(planilha.Cells["K1"].Value);
            // The last used row is the header row: 3 for the target audience report and 4 for the
            // others, just above where their data would start.
            Assert.Equal(aba == "PublicoAlvo" ? 3 : 4, planilha.Dimension.End.Row);
        }
    }
}
