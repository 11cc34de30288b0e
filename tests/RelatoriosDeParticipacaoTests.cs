/*
 * Integration tests for the detailed and consolidated participation reports and the investment
 * report. Participacoes seeds one fixed scenario under a random year and returns that year, the
 * manager's id and the name suffix. Each test then runs a report for that year through the local
 * Gerar, which has the report executor write the workbook, downloads it from Azure Blob storage
 * and opens it with EPPlus. Textos and Coluna turn rows and columns into arrays, so a whole block
 * of cells is checked in one assertion.
 */
using System;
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
    /// Participation (hours), investment, simplified online course, content and technical training
    /// reports, run as the service runs them; each test's data lies in a year of its own.
    /// </summary>
    [Collection("Programa")]
    public class RelatoriosDeParticipacaoTests
    {
        /// <summary>
        /// The RELATORIO executor from FabricaExecucaoDeTarefa returns the generated file's name.
        /// The file is fetched from its blob download link and read into an EPPlus workbook from
        /// memory. tipoDeConteudo picks the report variant (5 and 6 below), and idIdioma picks the
        /// language, 1 by default.
        /// </summary>
        private static ExcelWorkbook Gerar(Enumeradores.TipoDeOperacao tipo, string parametros, int idUsuario, int tipoDeConteudo = 0, int idIdioma = 1)
        {
            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.RELATORIO);
            var nomeDoArquivo = execucao.Gerar(new TarefasInformacaoDTO { TipoDaTarefa = Enumeradores.TipoDaTarefa.RELATORIO, TipoDeOperacao = tipo, TipoDeConteudo = tipoDeConteudo, Parametros = parametros, IdUsuario = idUsuario, IdIdioma = idIdioma });
            var arquivo = new WebClient().DownloadData(new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nomeDoArquivo).UrlDownload);
            return new ExcelPackage(new MemoryStream(arquivo)).Workbook;
        }

        /// <summary>
        /// Uses the invariant culture so numbers and text compare as strings; for example, 2.5
        /// becomes "2.5". A null becomes an empty string, so a null cell and an empty one compare
        /// equal.
        /// </summary>
        private static string[] Textos(params object[] valores) =>
            valores.Select(valor => Convert.ToString(valor, System.Globalization.CultureInfo.InvariantCulture)).ToArray();

        /// <summary>
        /// Reads one column from row de to row ate inclusive; de 4 and ate 9 give six values.
        /// </summary>
        private static object[] Coluna(ExcelWorksheet planilha, int coluna, int de, int ate) =>
            Enumerable.Range(de, ate - de + 1).Select(linha => planilha.Cells[linha, coluna].Value).ToArray();

        /// <summary>
        /// A manager with Ana in his team and Bruno outside it; an in-person class of 8 h in the year
        /// (300.00 of expenses, "Sala" in pt-BR and "Room" in en-US, for three enrolled, Ana and Bruno present, answers 8 and 10) and an
        /// online course of 2.5 h costing 50.00 (Ana completed, Bruno in progress).
        /// </summary>
        private static (int ano, int idGestor, string s) Participacoes()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The upper bound of Random.Next is exclusive, so the year falls between 2200 and
            // 8999.
            var ano = new Random().Next(2200, 9000);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var gestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s, idEmpresa);
                // Ana and Caio are created with the manager's position, which places them in his
                // team; Bruno is not.
                var ana = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, gestor.idPosicao).id;
                var bruno = RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa).id;
                var caio = RelatoriosDeUsuarios.Usuario(conexao, "Caio " + s, idEmpresa, gestor.idPosicao).id;
                var idCurso = RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencial", new { Titulo = "Oratória " + s });
                // The class runs 1 to 2 March with 8 h, so each present participant accounts for 8
                // h.
                var idTurma = RelatoriosDeUsuarios.Inserir(conexao, "TurmaPresencial", new { IdCursoPresencial = idCurso, Nome = "T1", DataInicio = new DateTime(ano, 3, 1), DataFim = new DateTime(ano, 3, 2), CargaHoraria = 8m });
                // Caio is enrolled but absent: he counts among the three enrolled for cost per
                // participant yet adds no hours.
                foreach (var (idUsuario, presente) in new[] { (ana, true), (bruno, true), (caio, false) })
                {
                    RelatoriosDeUsuarios.Inserir(conexao, "MatriculaCursoPresencial", new { IdTurmaPresencial = idTurma, IdUsuario = idUsuario, Presente = presente });
                }
                var idDespesa = RelatoriosDeUsuarios.Inserir(conexao, "Despesa", new { Status = 1 });
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTraducao", new { IdDespesa = idDespesa, IdIdioma = 1, Descricao = "Sala" });
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTraducao", new { IdDespesa = idDespesa, IdIdioma = 2, Descricao = "Room" });
                // 300.00 over three enrolled gives the 100 per participant shown by the investment
                // report. The participation indicators expect 200, which is 100 for each of the
                // two present.
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTurma", new { IdTurmaPresencial = idTurma, IdDespesa = idDespesa, Valor = 300m, SiglaMoeda = "BRL" });
                var idPesquisa = RelatoriosDeUsuarios.Inserir(conexao, "AvaliacaoPesquisa", new { Titulo = "Satisfação", IdTurmaPresencial = idTurma });
                // Answers 8 and 10 average to the 9 expected as satisfaction.
                RelatoriosDeUsuarios.Inserir(conexao, "AvaliacaoPesquisaResposta", new { IdAvaliacaoPesquisa = idPesquisa, IdUsuario = ana, Nota = 8m });
                RelatoriosDeUsuarios.Inserir(conexao, "AvaliacaoPesquisaResposta", new { IdAvaliacaoPesquisa = idPesquisa, IdUsuario = bruno, Nota = 10m });
                var idOnline = RelatoriosDeUsuarios.Inserir(conexao, "CursoOnline", new { Titulo = "Excel " + s, CargaHoraria = 2.5m, Custo = 50m, SiglaMoeda = "BRL" });
                // Ana gets status 3 and Bruno status 2. In the consolidated hours only Ana's 2.5
                // online hours count, and Bruno shows 0.
                foreach (var (idUsuario, status) in new[] { (ana, 3), (bruno, 2) })
                {
                    RelatoriosDeUsuarios.Inserir(conexao, "CursoOnlineUsuario", new { IdCursoOnline = idOnline, IdUsuario = idUsuario, IdIdioma = 1, DataDoRegistro = new DateTime(ano, 4, 1), DataInscricao = new DateTime(ano, 4, 1), Status = status });
                }
                return (ano, gestor.id, s);
            }
        }

        [Fact]
        public void ODetalhadoSomaHorasParticipacoesECustosDasTurmasEDosCursos()
        {
            var (ano, idGestor, s) = Participacoes();

            var arquivo = Gerar(Enumeradores.TipoDeOperacao.Participacoes, "{\"IdUsuarioLogado\":" + idGestor + ",\"Ano\":" + ano + "}", idGestor, 5);

            var presencial = arquivo.Worksheets["Indicadores-Presenciais"];
            Assert.Equal("Participações e horas em treinamentos Presenciais", presencial.Cells["B1"].Value);
            // Rows 4 to 9 of columns 1 and 2 hold label and value pairs. The expected values are
            // one class, two participants, two participations, 16 h (8 h × 2 present), 200 of
            // investment and 9 of satisfaction.
            Assert.Equal(new object[] { "Turmas", "Participantes", "Participações", "Horas de treinamento", "Investimento", "Satisfação média" }, Coluna(presencial, 1, 4, 9));
            Assert.Equal(new[] { 1d, 2d, 2d, 16d, 200d, 9d }, Coluna(presencial, 2, 4, 9).Select(Convert.ToDouble).ToArray());
            // The online sheet expects 1, 2, 2, 1, 2.5 and 100, where 100 is the 50.00 course cost
            // times the two enrolled.
            Assert.Equal(new[] { 1d, 2d, 2d, 1d, 2.5d, 100d }, Coluna(arquivo.Worksheets["Indicadores-Online"], 2, 4, 9).Select(Convert.ToDouble).ToArray());
            var treinamentos = arquivo.Worksheets["Treinamentos"];
            // Row 5 lists the in-person class and row 6 the online course, whose class column is
            // empty. An empty A7 shows nothing else is listed for the year.
            Assert.Equal(Textos("Presenciais", "Oratória " + s, "T1", 2, 16, 200), Textos(RelatoriosDeUsuarios.Linha(treinamentos, 5, 6)));
            Assert.Equal(Textos("On-line", "Excel " + s, null, 2, 2.5, 100), Textos(RelatoriosDeUsuarios.Linha(treinamentos, 6, 6)));
            Assert.Null(treinamentos.Cells["A7"].Value);
        }

        [Fact]
        public void OConsolidadoDaAsHorasDeCadaParticipante()
        {
            var (ano, idGestor, s) = Participacoes();

            // Variant 6 gives one row per participant with in-person, online and total hours.
            var planilha = Gerar(Enumeradores.TipoDeOperacao.Participacoes, "{\"IdUsuarioLogado\":" + idGestor + ",\"Ano\":" + ano + "}", idGestor, 6).Worksheets["Treinamentos"];

            Assert.Equal("Horas presenciais", planilha.Cells["C4"].Value);
            // Ana has 8 + 2.5 = 10.5 hours. These cells are expected to hold text with comma
            // decimals, so they compare as "2,5" and "10,5".
            Assert.Equal(new object[] { "Ana " + s, "MAna" + s, "8", "2,5", "10,5" }, RelatoriosDeUsuarios.Linha(planilha, 5, 5).Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
            // Bruno has 8 in-person hours and 0 online, since his course is in progress; column B
            // is not checked. Caio, who was absent, and the manager get no row.
            Assert.Equal(new object[] { "Bruno " + s, "8", "0", "8" }, new[] { "A6", "C6", "D6", "E6" }.Select(c => Convert.ToString(planilha.Cells[c].Value, System.Globalization.CultureInfo.InvariantCulture)));
            Assert.Null(planilha.Cells["A7"].Value);
        }

        [Fact]
        public void OGestorSoVeAsHorasDosLideradosAtivosNasDuasVisoes()
        {
            var (ano, idGestor, s) = Participacoes();
            // EhGestor limits both views to the manager's team.
            var parametros = "{\"IdUsuarioLogado\":" + idGestor + ",\"Ano\":" + ano + ",\"EhGestor\":true}";

            var consolidado = Gerar(Enumeradores.TipoDeOperacao.Participacoes, parametros, idGestor, 6).Worksheets[1];
            var detalhado = Gerar(Enumeradores.TipoDeOperacao.Participacoes, parametros, idGestor, 5);

            // Only Ana remains: Caio has no hours and Bruno is outside the team.
            Assert.Equal(Textos("Ana " + s, "MAna" + s, 8, 2.5, 10.5), Textos(RelatoriosDeUsuarios.Linha(consolidado, 5, 5)));
            Assert.Null(consolidado.Cells["A6"].Value);
            // The in-person indicators drop to Ana alone: one of each count, 8 h and 100 of
            // investment.
            Assert.Equal(new[] { 1d, 1d, 1d, 8d, 100d, 9d }, Coluna(detalhado.Worksheets["Indicadores-Presenciais"], 2, 4, 9).Select(Convert.ToDouble).ToArray());
            // Online, one participant gives 2.5 h and 50.00.
            Assert.Equal(new[] { 1d, 1d, 1d, 1d, 2.5d, 50d }, Coluna(detalhado.Worksheets["Indicadores-Online"], 2, 4, 9).Select(Convert.ToDouble).ToArray());
        }

        [Fact]
        public void OInvestimentoListaTurmasComSuasDespesasECursosOnline()
        {
            var (ano, idGestor, s) = Participacoes();

            var arquivo = Gerar(Enumeradores.TipoDeOperacao.Investimentos, "{\"IdUsuarioLogado\":" + idGestor + ",\"Ano\":" + ano + "}", idGestor);

            var presenciais = arquivo.Worksheets["Presenciais"];
            Assert.Equal("Investimento em treinamentos Presenciais/" + ano, presenciais.Cells["B1"].Value);
            Assert.Equal("Custo por participante", presenciais.Cells["I4"].Value);
            // Row 5 is expected to show the dates as dd/MM/yyyy, 3 enrolled and 8 h. It also shows
            // the expense as "description: amount" with comma decimals, the currency, 300 / 3 =
            // 100 per participant and 300 in total.
            Assert.Equal(Textos("Oratória " + s, "T1", "01/03/" + ano, "02/03/" + ano, 3, 8, "Sala: 300,00", "BRL", 100, 300),
                Textos(RelatoriosDeUsuarios.Linha(presenciais, 5, 10)));
            var online = arquivo.Worksheets["On-line"];
            Assert.StartsWith("Relatório emitido em", (string)online.Cells["G1"].Value);
            // The issue note sits in G1, and H1 is empty.
            Assert.Null(online.Cells["H1"].Value);
            // The expected 100 equals the 50.00 course cost times the two enrolled.
            Assert.Equal(Textos("Excel " + s, 2, 1, 2.5, "BRL", 50, 100), Textos(RelatoriosDeUsuarios.Linha(online, 7, 7)));
        }

        [Fact]
        public void EmInglesOsTextosSemTraducaoVemDoPortugues()
        {
            var (ano, idGestor, s) = Participacoes();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // A second expense of the class, described in pt-BR only
                var idTurma = conexao.ExecuteScalar<int>("SELECT t.Id FROM TurmaPresencial t JOIN CursoPresencial c ON c.Id = t.IdCursoPresencial WHERE c.Titulo = @t", new { t = "Oratória " + s });
                // The Lanche expense has only an IdIdioma 1 description, so the English report is
                // expected to fall back to it.
                var idDespesa = RelatoriosDeUsuarios.Inserir(conexao, "Despesa", new { Status = 1 });
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTraducao", new { IdDespesa = idDespesa, IdIdioma = 1, Descricao = "Lanche" });
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTurma", new { IdTurmaPresencial = idTurma, IdDespesa = idDespesa, Valor = 50m, SiglaMoeda = "BRL" });
            }

            // idIdioma 2 requests the en-US texts.
            var arquivo = Gerar(Enumeradores.TipoDeOperacao.Investimentos, "{\"IdUsuarioLogado\":" + idGestor + ",\"Ano\":" + ano + "}", idGestor, idIdioma: 2);

            var presenciais = arquivo.Worksheets["Presenciais"];
            // The sheet title and course title are expected unchanged in Portuguese.
            Assert.Equal("Investimento em treinamentos Presenciais/" + ano, presenciais.Cells["B1"].Value);
            Assert.Equal("Oratória " + s, presenciais.Cells["A5"].Value);
            // Text reads the displayed string of G5, where the expenses are joined by "; ". "Room"
            // comes from the en-US translation and "Lanche" from pt-BR, with amounts still in
            // comma decimals.
            Assert.Equal(new[] { "Room: 300,00", "Lanche: 50,00" }, presenciais.Cells["G5"].Text.Split(new[] { "; " }, StringSplitOptions.None));
            // The issue note of the online sheet is expected in English.
            Assert.StartsWith("Report issued on", (string)arquivo.Worksheets["On-line"].Cells["G1"].Value);
        }
    }
}
