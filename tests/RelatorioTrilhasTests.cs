/*
 * Runs the learning path reports through the report factory and reads back the first worksheet.
 * These are the consolidated and detailed reports, the pending approval requests report and the
 * mandatory path reports. Most tests share one scenario written by CriarTrilha and compare cells
 * by row and column. Some tests switch a report to its newer layout by updating a row of the
 * Configuracao table before generation, then set it back to "false" in a finally block; those rows
 * are shared by everything that reads the database. Header texts that come from
 * GlobalizationResources are read from that table, not written out.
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
    /// The learning path reports through ExecucaoDeRelatorios as the factory builds it.
    /// Each test makes a path with a sub-path: Ana (current enrolment, two levels of department,
    /// both contents concluded) and Bruno (past enrolment, inactive, failed the online course by
    /// its deadline).
    /// </summary>
    [Collection("Programa")]
    public class RelatorioTrilhasTests
    {
        /// <summary>
        /// Callers dispose the connection; Dapper opens a closed connection for each call.
        /// </summary>
        private static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        private static int Inserir(SqlConnection conexao, string sql, object parametros = null)
        {
            // The id query is appended to the same batch, so SCOPE_IDENTITY sees the insert's
            // scope; the CAST turns its numeric result into INT for ExecuteScalar<int>.
            return conexao.ExecuteScalar<int>(sql + "; SELECT CAST(SCOPE_IDENTITY() AS INT)", parametros);
        }

        /// <summary>
        /// The ids and suffix of one scenario, kept so the assertions can build the expected names.
        /// </summary>
        private class Cenario
        {
            /// <summary>
            /// Each new scenario gets its own suffix, so repeated runs do not collide on names.
            /// </summary>
            public string Sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            public int IdTrilha, IdAna, IdBruno, IdLider, IdConteudoOnline;
        }

        /// <summary>
        /// mandatoria sets only the main path's flag; everything else is the same for every caller.
        /// </summary>
        private static Cenario CriarTrilha(bool mandatoria = false)
        {
            var c = new Cenario();
            using (var conexao = Conexao())
            {
                var s = c.Sufixo;
                var idEmpresa = Inserir(conexao, "INSERT INTO Empresa (Nome) VALUES (@n)", new { n = "Empresa " + s });
                var idDiretoria = Inserir(conexao, "INSERT INTO Departamento (Nome) VALUES (@n)", new { n = "Diretoria " + s });
                // Vendas sits under Diretoria, which gives Ana two department levels, shown as two
                // columns or, in the newer layouts, joined with " / ".
                var idDepartamento = Inserir(conexao, "INSERT INTO Departamento (Nome, IdDepartamentoPai) VALUES (@n, @p)", new { n = "Vendas " + s, p = idDiretoria });
                var idCargo = Inserir(conexao, "INSERT INTO Cargo (Nome) VALUES (@n)", new { n = "Analista " + s });
                var idCentro = Inserir(conexao, "INSERT INTO CentroCusto (Nome) VALUES (@n)", new { n = "CC " + s });
                // The leader's document, registration and name are expected in Ana's leader
                // columns.
                c.IdLider = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, Documento, Matricula) VALUES (@n, @n, 1, '98765432100', @m)", new { n = "Lider " + s, m = "L" + s });
                var idPosicaoLider = Inserir(conexao, "INSERT INTO Posicao (IdEmpresa, IdUsuario) VALUES (@e, @u)", new { e = idEmpresa, u = c.IdLider });
                // Ana's position has the leader's position as its parent.
                var idPosicaoAna = Inserir(conexao, "INSERT INTO Posicao (IdEmpresa, IdPosicaoPai, IdDepartamento, IdCargo, IdCentroCusto) VALUES (@e, @p, @d, @c, @cc)", new { e = idEmpresa, p = idPosicaoLider, d = idDepartamento, c = idCargo, cc = idCentro });
                c.IdAna = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, Documento, Matricula, Email, IdPosicao, DataAdmissao, Estado, Cidade) VALUES (@n, @n, 1, '12345678901', @m, @e, @p, '2020-02-03', 'SP', 'Campinas')", new { n = "Ana " + s, m = "A" + s, e = "ana" + s + "@x.com", p = idPosicaoAna });
                // The position is created before Ana, who needs its id, and then pointed back at
                // her, so the two rows reference each other.
                conexao.Execute("UPDATE Posicao SET IdUsuario = @u WHERE Id = @p", new { u = c.IdAna, p = idPosicaoAna });
                // Status 2 and no position: Bruno is expected as "Inativo", with empty document,
                // email, company and department columns.
                c.IdBruno = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, Matricula) VALUES (@n, @n, 2, @m)", new { n = "Bruno " + s, m = "B" + s });

                var idEscola = Inserir(conexao, "INSERT INTO TrilhaEscola DEFAULT VALUES");
                conexao.Execute("INSERT INTO TrilhaEscolaTraducao (IdTrilhaEscola, IdIdioma, Titulo) VALUES (@e, 1, @t)", new { e = idEscola, t = "Escola " + s });
                c.IdTrilha = Inserir(conexao, "INSERT INTO Trilha (IdTrilhaEscola, Mandatoria) VALUES (@e, @m)", new { e = idEscola, m = mandatoria });
                // The sub-path has no school and is linked below the main path at order 1.
                var idSub = Inserir(conexao, "INSERT INTO Trilha (Mandatoria) VALUES (0)");
                conexao.Execute("INSERT INTO TrilhaTraducao (IdTrilha, IdIdioma, Titulo) VALUES (@t, 1, @n), (@sub, 1, @ns)", new { t = c.IdTrilha, n = "Trilha " + s, sub = idSub, ns = "Modulo " + s });
                conexao.Execute("INSERT INTO TrilhaSubTrilha (IdTrilha, IdSubtrilha, Ordem) VALUES (@t, @sub, 1)", new { t = c.IdTrilha, sub = idSub });
                // The online course sits in the sub-path, is mandatory and has a deadline of 30,
                // which shows up as 30 in the detailed rows.
                c.IdConteudoOnline = Inserir(conexao, "INSERT INTO TrilhaConteudo (IdTrilha, IdSubTrilha, Tipo, Titulo, Mandatorio, PrazoDeRealizacao) VALUES (@t, @sub, 'CursoOnline', @n, 1, 30)", new { t = c.IdTrilha, sub = idSub, n = "Curso " + s });
                // The reading sits directly in the main path and is not mandatory, so the old
                // detailed report lists it as "Extra".
                var idLeitura = Inserir(conexao, "INSERT INTO TrilhaConteudo (IdTrilha, Tipo, Titulo, Mandatorio) VALUES (@t, 'Conteudo', @n, 0)", new { t = c.IdTrilha, n = "Leitura " + s });
                // Both users enrolled ten days before today. Atual 1 makes Ana's enrolment "Atual"
                // and Atual 0 makes Bruno's "Histórico"; only Ana has a final evaluation, 9.
                conexao.Execute("INSERT INTO TrilhaUsuario (IdTrilha, IdUsuario, Progresso, DataInscricao, Atual, NotaAvaliacaoFinal) VALUES (@t, @a, 100, @hoje, 1, 9), (@t, @b, 0, @hoje, 0, NULL)", new { t = c.IdTrilha, a = c.IdAna, b = c.IdBruno, hoje = DateTime.Today.AddDays(-10) });
                // Ana concluded both contents: grade 80, post-evaluation 7.5 and a survey value on
                // the course, and no grade on the reading.
                conexao.Execute("INSERT INTO TrilhaConteudoUsuario (IdTrilhaConteudo, IdUsuario, Status, Nota, AvaliacaoPos, Pesquisas, DataConclusao) VALUES (@c1, @a, 'Concluido', 80, '7.5', 'respondida', '2024-05-06'), (@c2, @a, 'Concluido', NULL, NULL, NULL, '2024-05-07')", new { c1 = c.IdConteudoOnline, c2 = idLeitura, a = c.IdAna });
                // Bruno has only the failed course row, with grade 40 and MotivoReprovacao 1, so
                // his reading is expected as "A iniciar".
                conexao.Execute("INSERT INTO TrilhaConteudoUsuario (IdTrilhaConteudo, IdUsuario, Status, Nota, MotivoReprovacao) VALUES (@c1, @b, 'reprovado', 40, 1)", new { c1 = c.IdConteudoOnline, b = c.IdBruno });
            }

            return c;
        }

        /// <summary>
        /// No IdUsuario is set on the request; tipoDeConteudo picks the consolidated or detailed
        /// form of the mandatory report, and idIdioma the language.
        /// </summary>
        private static ExcelWorksheet Gerar(Enumeradores.TipoDeOperacao operacao, string parametros, int tipoDeConteudo = 0, int idIdioma = 1)
        {
            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.RELATORIO);
            var nome = execucao.Gerar(new TarefasInformacaoDTO { TipoDeOperacao = operacao, Parametros = parametros, IdIdioma = idIdioma, TipoDeConteudo = tipoDeConteudo });
            var link = new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nome).UrlDownload;
            // Worksheets[1] is the first sheet of the downloaded workbook.
            return new ExcelPackage(new MemoryStream(new WebClient().DownloadData(link))).Workbook.Worksheets[1];
        }

        /// <summary>
        /// This only updates an existing row, so the setting must already be in Configuracao; the
        /// change is seen by anything that reads that table.
        /// </summary>
        private static void Configurar(string nome, string valor)
        {
            using (var conexao = Conexao())
            {
                conexao.Execute("UPDATE Configuracao SET Valor = @valor WHERE Nome = @nome", new { nome, valor });
            }
        }

        /// <summary>
        /// Returns the pt-BR text of a resource, used where a header is expected to follow the
        /// resource table.
        /// </summary>
        private static string Texto(string nome)
        {
            using (var conexao = Conexao())
            {
                return conexao.ExecuteScalar<string>("SELECT ResourceValue FROM GlobalizationResources WHERE ResourceName = @nome AND Culture = 'pt-BR'", new { nome });
            }
        }

        /// <summary>
        /// With leader 12 and path 34, this gives {"IdUsuarioLogado":12,"IdTrilha":34}.
        /// </summary>
        private static string Filtro(Cenario c) => "{\"IdUsuarioLogado\":" + c.IdLider + ",\"IdTrilha\":" + c.IdTrilha + "}";

        /// <summary>
        /// Returns the values of columns 1 to colunas of one row, so array index i is column i + 1
        /// and Skip(n) starts at column n + 1.
        /// </summary>
        private static object[] Linha(ExcelWorksheet planilha, int linha, int colunas) => Enumerable.Range(1, colunas).Select(coluna => planilha.Cells[linha, coluna].Value).ToArray();

        [Fact]
        public void OConsolidadoDaUmaLinhaPorInscritoComStatusProgressoETotais()
        {
            var c = CriarTrilha();

            var planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasConsolidado, Filtro(c));

            Assert.Equal("Trilha " + c.Sufixo, planilha.Cells["B3"].Value);
            // Row 6 holds the headers and row 7 is Ana's; her first eight columns are
            // registration, document, name, email, company, the two department levels and job
            // title.
            Assert.Equal(new object[] { "A" + c.Sufixo, "12345678901", "Ana " + c.Sufixo, "ana" + c.Sufixo + "@x.com", "Empresa " + c.Sufixo, "Diretoria " + c.Sufixo, "Vendas " + c.Sufixo, "Analista " + c.Sufixo },
                Linha(planilha, 7, 8));
            // Columns 17 to 23 hold the enrolment kind, the enrolment date as a short date, the
            // leader's document, registration and name, an empty column and the path status.
            Assert.Equal(new object[] { "Atual", DateTime.Today.AddDays(-10).ToShortDateString(), "98765432100", "L" + c.Sufixo, "Lider " + c.Sufixo, null, "Concluído" }, Linha(planilha, 7, 23).Skip(16).ToArray());
            // Progress arrives as text and is parsed with the current culture before being
            // compared with 100.
            Assert.Equal(100m, decimal.Parse((string)planilha.Cells[7, 24].Value));
            // From column 25 on, counts are doubles, while percentages and grades are N2 strings
            // in the current culture, so the expected values are formatted the same way.
            Assert.Equal(new object[] { 2d, 2d, 0d, 100m.ToString("N2"), 100m.ToString("N2"), 80m.ToString("N2"), new DateTime(2024, 5, 6).ToShortDateString(), 0m.ToString("N2"), new DateTime(2024, 5, 7).ToShortDateString(), 9m.ToString("N2"), null },
                Linha(planilha, 7, 35).Skip(24).ToArray());
            Assert.Equal(new object[] { "B" + c.Sufixo, null, "Bruno " + c.Sufixo, null, null, null, null }, Linha(planilha, 8, 7));
            // Bruno's path is still "Em andamento", with 2, 0, 2 in the count columns and 0
            // progress.
            Assert.Equal(new object[] { "Inativo", "Histórico", "Em andamento", 2d, 0d, 2d, 0m.ToString("N2") }, new[] { 14, 17, 23, 25, 26, 27, 28 }.Select(coluna => planilha.Cells[8, coluna].Value).ToArray());
            // Only two users are enrolled, so row 9 is empty.
            Assert.Null(planilha.Cells[9, 1].Value);
        }

        [Fact]
        public void OConsolidadoDeTrilhaSemSubtrilhasPoeCadaNotaSobSeuTitulo()
        {
            var c = CriarTrilha();
            using (var conexao = Conexao())
            {
                // Unlinks the sub-path and moves its course up to the main path, leaving both
                // contents at the top level.
                conexao.Execute("DELETE FROM TrilhaSubTrilha WHERE IdTrilha = @t; UPDATE TrilhaConteudo SET IdSubTrilha = NULL WHERE IdTrilha = @t", new { t = c.IdTrilha });
            }

            var planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasConsolidado, Filtro(c));

            // Without sub-paths, each content gets its own column headed "CONTEÚDO INDIVIDUAL",
            // followed by the evaluation date and final evaluation columns.
            Assert.Equal(new object[] { "CONTEÚDO INDIVIDUAL", null, "CONTEÚDO INDIVIDUAL", "DATA DA AVALIAÇÃO", "AVALIAÇÃO FINAL" }, Linha(planilha, 6, 32).Skip(27).ToArray());
            // Ana's values are 100 and 80 under the two content headers, then the later conclusion
            // date and the final evaluation 9.
            Assert.Equal(new object[] { 100m.ToString("N2"), null, 80m.ToString("N2"), new DateTime(2024, 5, 7).ToShortDateString(), 9m.ToString("N2") }, Linha(planilha, 7, 32).Skip(27).ToArray());
        }

        [Fact]
        public void OConsolidadoNovoLeOsCSVsComANotaDeCadaSubtrilhaEMascaraOsDocumentos()
        {
            var c = CriarTrilha();
            // Both flags are on only for this generation; the finally block sets them back to
            // "false".
            Configurar("UsoFlagRelatorioConsolidadoNovo", "true");
            Configurar("OcultarDadosSensiveis", "true");
            ExcelWorksheet planilha;
            try
            {
                planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasConsolidado, Filtro(c));
            }
            finally
            {
                Configurar("UsoFlagRelatorioConsolidadoNovo", "false");
                Configurar("OcultarDadosSensiveis", "false");
            }

            Assert.Equal("Trilha " + c.Sufixo, planilha.Cells["B3"].Value);
            // The newer layout gives the sub-path a column headed with its title, placed before
            // AVALIAÇÃO FINAL.
            Assert.Equal(new object[] { "Modulo " + c.Sufixo, "AVALIAÇÃO FINAL" }, Linha(planilha, 6, 33).Skip(31).ToArray());
            // OcultarDadosSensiveis masks documents: the 11-digit document keeps only its last two
            // digits, after nine asterisks.
            Assert.Equal(new object[] { "A" + c.Sufixo, "*********01", "Ana " + c.Sufixo }, Linha(planilha, 7, 3));
            // Columns 13 to 16 hold the city, the user status, the admission date as dd/MM/yyyy
            // and the enrolment kind.
            Assert.Equal(new object[] { "Campinas", "Ativo", "03/02/2020", "Atual" }, Linha(planilha, 7, 16).Skip(12).ToArray());
            Assert.Equal("*********00", planilha.Cells[7, 18].Value);
            // In the newer layout, counts are strings, the department levels are joined with " /
            // ", and Ana's sub-path grade 80 and final evaluation 9 come last.
            Assert.Equal(new object[] { "Concluído", 100m.ToString("N2"), "2", "2", "0", "CC " + c.Sufixo, "Diretoria " + c.Sufixo + " / Vendas " + c.Sufixo, "0", "07/05/2024", 100m.ToString("N2"), 80m.ToString("N2"), 9m.ToString("N2") },
                Linha(planilha, 7, 33).Skip(21).ToArray());
            Assert.Equal(new object[] { "Inativo", "Histórico" }, new[] { 14, 16 }.Select(coluna => planilha.Cells[8, coluna].Value).ToArray());
            Assert.Equal(new object[] { "Em andamento", 0m.ToString("N2"), "2", "0", "2" }, Linha(planilha, 8, 26).Skip(21).ToArray());
            // Bruno's sub-path column shows his failed course grade of 40.
            Assert.Equal(40m.ToString("N2"), planilha.Cells[8, 32].Value);
            Assert.Null(planilha.Cells[9, 1].Value);
        }

        [Fact]
        public void OConsolidadoNovoEmInglesTitulaATrilhaEAsSubtrilhasSoEmPortuguesComOTituloEmPortugues()
        {
            var c = CriarTrilha();
            Configurar("UsoFlagRelatorioConsolidadoNovo", "true");
            ExcelWorksheet planilha;
            try
            {
                planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasConsolidado, Filtro(c), idIdioma: 2);
            }
            finally
            {
                Configurar("UsoFlagRelatorioConsolidadoNovo", "false");
            }

            // Only Portuguese translations exist, so in language 2 both the path title in B3 and
            // the sub-path header in AF6 keep the Portuguese titles.
            Assert.Equal(new object[] { "Trilha " + c.Sufixo, "Modulo " + c.Sufixo }, new[] { "B3", "AF6" }.Select(celula => planilha.Cells[celula].Value));
        }

        [Fact]
        public void ODetalhadoDaUmaLinhaPorInscritoEConteudoComSeuStatus()
        {
            var c = CriarTrilha();

            var planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasDetalhado, Filtro(c));

            // B4 holds the school title, and the first department header comes from the
            // dep_nivel_0 resource.
            Assert.Equal(new object[] { "Trilha " + c.Sufixo, "Escola " + c.Sufixo, Texto("dep_nivel_0") }, new[] { "B3", "B4", "F6" }.Select(celula => planilha.Cells[celula].Value).ToArray());
            Assert.Equal(new object[] { "Ana " + c.Sufixo, "Diretoria " + c.Sufixo, "Vendas " + c.Sufixo, "Analista " + c.Sufixo }, new[] { 3, 6, 7, 8 }.Select(coluna => planilha.Cells[7, coluna].Value).ToArray());
            // Row 7 is Ana with the reading, which lies outside any sub-path.
            Assert.Equal(new object[] { "Conteúdo", "Leitura " + c.Sufixo }, Linha(planilha, 7, 25).Skip(23).ToArray());
            Assert.Equal(new object[] { "Extra", "Concluído" }, Linha(planilha, 7, 29).Skip(27).ToArray());
            // Column 36 shows N/A for the reading, which has no survey value, and "Respondida" on
            // the course row below.
            Assert.Equal("N/A", planilha.Cells[7, 36].Value);
            Assert.Equal(new object[] { "Modulo " + c.Sufixo, "Curso online", "Curso " + c.Sufixo }, Linha(planilha, 8, 25).Skip(22).ToArray());
            // Columns 28 to 32 of the course row: mandatory, concluded, grade 80, deadline 30 and
            // 0.
            Assert.Equal(new object[] { "Mandatório", "Concluído", 80d, 30d, 0d }, Linha(planilha, 8, 32).Skip(27).ToArray());
            Assert.Equal(new object[] { 7.5m.ToString("F2"), "Respondida" }, Linha(planilha, 8, 36).Skip(34).ToArray());
            // Bruno's reading has no progress row and is expected as "A iniciar".
            Assert.Equal(new object[] { "Bruno " + c.Sufixo, "Inativo", "Histórico", "Leitura " + c.Sufixo, "A iniciar" }, new[] { 3, 14, 17, 25, 29 }.Select(coluna => planilha.Cells[9, coluna].Value).ToArray());
            // His failed course shows grade 40, deadline 30, 20 in column 32, and the reason text
            // for MotivoReprovacao 1.
            Assert.Equal(new object[] { "Curso " + c.Sufixo, "Reprovado", 40d, 30d, 20d, "Reprovado por perder o prazo da turma" }, new[] { 25, 29, 30, 31, 32, 33 }.Select(coluna => planilha.Cells[10, coluna].Value).ToArray());
            Assert.Null(planilha.Cells[11, 1].Value);
        }

        [Fact]
        public void ODetalhadoNovoLeOsCSVsEMostraOsDocumentosQuandoNaoOcultos()
        {
            var c = CriarTrilha();
            using (var conexao = Conexao())
            {
                // A non-numeric pre-evaluation for Bruno; his row is expected to show the NA
                // resource text in column 31.
                conexao.Execute("UPDATE TrilhaConteudoUsuario SET AvaliacaoPre = 'n/d' WHERE IdUsuario = @b", new { b = c.IdBruno });
            }
            Configurar("UsoFlagRelatorioTrilhaDetalhadoNovo", "true");
            ExcelWorksheet planilha;
            try
            {
                planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasDetalhado, Filtro(c));
            }
            finally
            {
                Configurar("UsoFlagRelatorioTrilhaDetalhadoNovo", "false");
            }

            Assert.Equal(new object[] { "Trilha " + c.Sufixo, "Escola " + c.Sufixo }, new[] { "B3", "B4" }.Select(celula => planilha.Cells[celula].Value).ToArray());
            // The newer detailed layout starts its data one row lower, at row 8, and the documents
            // stay unmasked because the masking flag is not set here.
            Assert.Equal(new object[] { "A" + c.Sufixo, "12345678901", "Ana " + c.Sufixo }, Linha(planilha, 8, 3));
            // Grades and deadlines arrive as text in this layout, unlike the doubles of the older
            // one.
            Assert.Equal(new object[] { "Diretoria " + c.Sufixo + " / Vendas " + c.Sufixo, "98765432100", "Modulo " + c.Sufixo, "Curso online", "Concluído", "80", "30", 7.5m.ToString("F2"), "Respondida" },
                new[] { 7, 18, 22, 23, 27, 28, 29, 32, 33 }.Select(coluna => planilha.Cells[8, coluna].Value).ToArray());
            // Row 10 is Bruno's course row: failed, with 20 in column 30.
            Assert.Equal(new object[] { "Bruno " + c.Sufixo, "Inativo", null, "Histórico", "Reprovado", "20", Texto("NA") }, new[] { 3, 14, 15, 16, 27, 30, 31 }.Select(coluna => planilha.Cells[10, coluna].Value).ToArray());
            Assert.Null(planilha.Cells[11, 1].Value);
        }

        [Fact]
        public void AsSolicitacoesPendentesMostramOsAprovadoresDoNivelEmEspera()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idTrilha, idPendente, idSoNivel1;
            using (var conexao = Conexao())
            {
                idTrilha = Inserir(conexao, "INSERT INTO Trilha (Mandatoria) VALUES (0)");
                conexao.Execute("INSERT INTO TrilhaTraducao (IdTrilha, IdIdioma, Titulo) VALUES (@t, 1, @n)", new { t = idTrilha, n = "Trilha " + s });
                // TipoDocumento 1 is expected as "CPF" for Carla, and 2 as "RG" for the approvers.
                var idCarla = Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, TipoDocumento, Documento, Matricula) VALUES (@n, @n, 1, 1, '11122233344', @m)", new { n = "Carla " + s, m = "C" + s });
                Func<string, int> aprovador = nome => Inserir(conexao, "INSERT INTO Usuario (Nome, Login, Status, TipoDocumento, Documento, Email) VALUES (@n, @n, 1, 2, '55', @e)", new { n = nome + " " + s, e = nome + s + "@x.com" });
                int x = aprovador("Xavier"), y = aprovador("Yara"), z = aprovador("Zeca"), w = aprovador("Wilma");
                // Every request's deadline is its request date plus PrazoAprovacaoEmDias of 5,
                // which is the date expected in column 18.
                Func<int, int> solicitacao = status => Inserir(conexao, "INSERT INTO SolicitacaoTrilha (IdTrilha, IdUsuario, Descricao, DataSolicitacao, PrazoAprovacaoEmDias, Status) VALUES (@t, @u, @d, '2024-03-01', 5, @status)", new { t = idTrilha, u = idCarla, d = "Pedido " + s, status });
                idPendente = solicitacao(1);
                var idAprovada = solicitacao(2);
                idSoNivel1 = solicitacao(1);
                // First request: level 1 approved by Xavier and level 2 waiting on Yara and Zeca.
                // Second request: already approved (status 2), with a waiting level 1. Third
                // request: level 1 waiting on Wilma.
                conexao.Execute("INSERT INTO SolicitacaoTrilhaAprovacao (IdSolicitacaoTrilha, Nivel, IdAprovador, Aprovado) VALUES (@p, 1, @x, 1), (@p, 2, @y, NULL), (@p, 2, @z, NULL), (@a, 1, @w, NULL), (@n1, 1, @w, NULL)",
                    new { p = idPendente, a = idAprovada, n1 = idSoNivel1, x, y, z, w });
            }

            // Logged user 1 and no other filter, so the rows are picked out below by path title.
            var planilha = Gerar(Enumeradores.TipoDeOperacao.SolicitacoesTrilhas, "{\"IdUsuarioLogado\":1}");

            // Keeps the rows from 5 to the last used one whose path title column holds this test's
            // title, each read to 24 columns.
            var linhas = Enumerable.Range(5, planilha.Dimension.End.Row - 4).Where(linha => (planilha.Cells[linha, 2].Value as string) == "Trilha " + s).Select(linha => Linha(planilha, linha, 24)).ToList();
            // One row per waiting approver of a pending request: Yara and Zeca for the first,
            // Wilma for the third; Xavier, who has already approved, and the approved request are
            // left out.
            Assert.Equal(3, linhas.Count);
            // Column 4 holds 2, the level now waiting, for the first request, and 1 for the third.
            Assert.Equal(new object[] { idPendente.ToString(), "Trilha " + s, "Pedido " + s, "2", "CPF", "11122233344", "Carla " + s, "Pendente", "C" + s }, linhas[0].Take(9).ToArray());
            Assert.Equal(new object[] { "01/03/2024", "06/03/2024" }, linhas[0].Skip(16).Take(2).ToArray());
            Assert.Equal(new object[] { "Yara " + s, "RG", "55", "Yara" + s + "@x.com", "Nível 2" }, linhas[0].Skip(19).ToArray());
            Assert.Equal(new object[] { idPendente.ToString(), "Zeca " + s, "Nível 2" }, new[] { 0, 19, 23 }.Select(coluna => linhas[1][coluna]).ToArray());
            Assert.Equal(new object[] { idSoNivel1.ToString(), "1", "Wilma " + s, "Nível 1" }, new[] { 0, 3, 19, 23 }.Select(coluna => linhas[2][coluna]).ToArray());
        }

        /// <summary>
        /// Builds a mandatory path and makes a new mandatory-path configuration, titled with the
        /// given template, the only active one.
        /// </summary>
        private static Cenario CriarTrilhaMandatoriaAtiva(string titulo)
        {
            var c = CriarTrilha(true);
            using (var conexao = Conexao())
            {
                // Deactivates every other configuration first, which changes data shared with any
                // other test that reads it.
                conexao.Execute("UPDATE ConfiguracoesTrilhaMandatoria SET Ativo = 0");
                var idConfiguracao = Inserir(conexao, "INSERT INTO ConfiguracoesTrilhaMandatoria (Ativo) VALUES (1)");
                conexao.Execute("INSERT INTO ConfiguracoesTrilhaMandatoriaTraducao (IdConfiguracoesTrilhaMandatoria, IdIdioma, TituloTrilha) VALUES (@idConfiguracao, 1, @titulo)", new { idConfiguracao, titulo });
            }

            return c;
        }

        [Fact]
        public void AMandatoriaConsolidadaTrocaAsTagsDoTituloPelosDadosDeCadaUsuario()
        {
            var c = CriarTrilhaMandatoriaAtiva("Obrigatória {CARGO} {PAIS}");

            var planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasMandatorias, Filtro(c), (int)Enumeradores.TipoDeConteudo.Consolidado);

            // B3 shows the template as stored, with its tags untouched.
            Assert.Equal("Obrigatória {CARGO} {PAIS}", planilha.Cells["B3"].Value);
            Assert.Equal(new object[] { "CENTRO DE CUSTO", Texto("dep_nivel_0"), Texto("dep_nivel_1"), "CARGO" }, Linha(planilha, 6, 9).Skip(5).ToArray());
            Assert.Equal(new object[] { "Ana " + c.Sufixo, "CC " + c.Sufixo, "Diretoria " + c.Sufixo, "Vendas " + c.Sufixo, "Analista " + c.Sufixo }, new[] { 3, 6, 7, 8, 9 }.Select(coluna => planilha.Cells[7, coluna].Value).ToArray());
            // Column 22 replaces the tags per user: {CARGO} becomes Ana's job title and {PAIS}
            // becomes empty because she has no country, leaving the trailing space.
            Assert.Equal(new object[] { "Obrigatória Analista " + c.Sufixo + " ", "Concluído" }, Linha(planilha, 7, 23).Skip(21).ToArray());
            Assert.Equal(100m, decimal.Parse((string)planilha.Cells[7, 24].Value));
            Assert.Equal(new object[] { 2d, 2d, 0d }, Linha(planilha, 7, 27).Skip(24).ToArray());
            // Bruno has no position, so both tags become empty and the title keeps two spaces.
            Assert.Equal(new object[] { "Bruno " + c.Sufixo, "Obrigatória  ", "Em andamento", 2d, 0d, 2d }, new[] { 3, 22, 23, 25, 26, 27 }.Select(coluna => planilha.Cells[8, coluna].Value).ToArray());
            Assert.Null(planilha.Cells[9, 1].Value);
        }

        [Fact]
        public void AMandatoriaDetalhadaDaUmaLinhaPorInscritoEConteudo()
        {
            var c = CriarTrilhaMandatoriaAtiva("Obrigatória {CARGO}");

            var planilha = Gerar(Enumeradores.TipoDeOperacao.TrilhasMandatorias, Filtro(c), (int)Enumeradores.TipoDeConteudo.Detalhado);

            // G6: in this layout the department headers begin one column later than in the
            // detailed path report.
            Assert.Equal(new object[] { "Obrigatória {CARGO}", Texto("dep_nivel_0") }, new[] { "B3", "G6" }.Select(celula => planilha.Cells[celula].Value).ToArray());
            Assert.Equal(new object[] { "Ana " + c.Sufixo, "CC " + c.Sufixo, "Diretoria " + c.Sufixo, "Analista " + c.Sufixo, "Ativo", "Atual" }, new[] { 3, 6, 7, 9, 15, 18 }.Select(coluna => planilha.Cells[8, coluna].Value).ToArray());
            Assert.Equal(new object[] { "Modulo " + c.Sufixo, "CursoOnline", "Curso " + c.Sufixo }, Linha(planilha, 8, 26).Skip(23).ToArray());
            // Types and statuses here are the stored text, such as "CursoOnline", "Concluido" and
            // "reprovado", not translated labels.
            Assert.Equal(new object[] { "Concluido", 80d, 30d, 0d }, Linha(planilha, 8, 32).Skip(28).ToArray());
            Assert.Equal(7.5m.ToString("F2"), planilha.Cells[8, 34].Value);
            Assert.Equal(new object[] { "Bruno " + c.Sufixo, "Histórico", "reprovado", 40d, 20d }, new[] { 3, 18, 29, 30, 32 }.Select(coluna => planilha.Cells[10, coluna].Value).ToArray());
            Assert.Null(planilha.Cells[11, 1].Value);
        }
    }
}
