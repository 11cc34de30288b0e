/*
 * Tests the in-person course report without the report service. Each test writes a scenario
 * straight into the report tables RelatorioCursoPresencialCursos and
 * CursoPresencialUsuarioRegistro, using random course and class ids and a unique suffix. Gerar
 * then sets or removes the exporter flag, runs the factory's report execution synchronously,
 * downloads the blob it names and opens it with EPPlus. Linha turns a row into invariant-culture
 * strings so that whole rows can be compared with expected arrays. Content types 1, 2 and 3
 * produce the Treinamentos, Turmas and Participações layouts, and many tests assert that the two
 * exporters put the same values in different columns.
 */
using System;
using System.Globalization;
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
    /// The in-person course reports through the factory's ExecucaoDeRelatorios, with the setting
    /// EhParaUsarServicoRelPresencialNovo choosing the old (false) or the new (true) exporter.
    /// One in-person course with one class: Ana (mandatory, present, concluded, with a responsible body), Bruno (voluntary,
    /// absent, must change his password) and Caio, of a company the manager may not see.
    /// </summary>
    [Collection("Programa")]
    public class RelatorioCursoPresencialTests
    {
        /// <summary>
        /// The course and class ids are drawn from this generator, because the report rows are
        /// inserted with explicit ids.
        /// </summary>
        private static readonly Random Sorteio = new Random();

        /// <summary>
        /// The suffix and ids of one scenario; the manager is the logged-in user of every default
        /// filter.
        /// </summary>
        private class Cenario
        {
            public string S;
            public int IdGestor, IdCurso, IdTurma, IdAna, IdBruno, IdEmpresa;
            /// <summary>
            /// Gives, for example, {"IdUsuarioLogado":5,"Cursos":[1234567]} for manager 5 and
            /// course 1234567.
            /// </summary>
            public string Filtro => "{\"IdUsuarioLogado\":" + IdGestor + ",\"Cursos\":[" + IdCurso + "]}";
        }

        private static Cenario Inserir()
        {
            // Course and class ids are drawn between 1 000 000 and 2 000 000 000, and the suffix
            // is eight hex digits of a new Guid.
            var c = new Cenario { S = Guid.NewGuid().ToString("N").Substring(0, 8), IdCurso = Sorteio.Next(1000000, 2000000000), IdTurma = Sorteio.Next(1000000, 2000000000) };
            var s = c.S;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var idOutra = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Outra " + s });
                c.IdEmpresa = idEmpresa;
                c.IdGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s, idEmpresa).id;
                // The manager is restricted to the first company, so Caio, of the other company,
                // is expected never to appear in the manager's reports.
                RelatoriosDeUsuarios.Inserir(conexao, "UsuarioRestricaoEmpresa", new { IdUsuario = c.IdGestor, IdEmpresa = idEmpresa });
                c.IdAna = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, documento: "A" + s).id;
                var idOrgao = RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavel", new { Codigo = 3 });
                RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavelTraducao", new { IdOrgaoResponsavel = idOrgao, IdIdioma = 1, Descricao = "Qualidade " + s });
                conexao.Execute("UPDATE Usuario SET IdOrgaoResponsavel = @idOrgao WHERE Id = @IdAna", new { idOrgao, c.IdAna });
                // Status 8 is the value given to Bruno as the user's status.
                c.IdBruno = RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa, status: 8, documento: "B" + s).id;
                var idCaio = RelatoriosDeUsuarios.Usuario(conexao, "Caio " + s, idOutra).id;
                // One row per class of the course. The trailing ", " in the concatenated
                // categories and skills is expected to be trimmed, as the reports show "Segurança"
                // and "Liderança".
                RelatoriosDeUsuarios.Inserir(conexao, "RelatorioCursoPresencialCursos", new
                {
                    c.IdCurso, c.IdTurma, TituloDoCurso = "Curso " + s, CategoriasCursoConcatenadas = "Segurança, ", CompetenciasCursoConcatenadas = "Liderança, ",
                    OrigensConcatenadas = "Interna", TituloDaAula = "Aula " + s, TituloDaTurma = "Turma " + s, Instrutores = "Iris", QuantidadeDeVagas = 10,
                    NumeroDeVagasPrevistas = 8, CargaHorariaDoCurso = 2.5m, DataDoRegistro = new DateTime(2024, 3, 1), DataDaAgenda = new DateTime(2024, 3, 10),
                    DataInicioDaTurma = new DateTime(2024, 3, 10), DataFimDaTurma = new DateTime(2024, 3, 11), StatusDaTurma = "Encerrada", QtdListaEspera = 1,
                    ConteudoDoCurso = "<p>Normas</p>", Fornecedor = "Forn " + s, LocalDaTurma = "Sala 1"
                });
                // Each tuple holds user, company, audience, class status, schedule status, course
                // status and department path. Ana with class 1 and course 3 is expected as
                // "Compareceu" and "Concluído", and Bruno with class 3 as "Faltou".
                foreach (var (idUsuario, idEmp, publico, naTurma, naAgenda, noCurso, niveis) in new[]
                {
                    (c.IdAna, idEmpresa, 0, 1, 0, 3, "Raiz " + s + "|Filho " + s),
                    (c.IdBruno, idEmpresa, 1, 3, 1, 6, "Raiz " + s),
                    (idCaio, idOutra, 0, 1, 0, 3, "Raiz " + s)
                })
                {
                    // Caio's record is written like the others and is left out only by the
                    // manager's company restriction.
                    Registro(conexao, c, idUsuario, idEmp, publico, naTurma, naAgenda, noCurso, niveis);
                }
            }
            return c;
        }

        /// <summary>
        /// A learner's record in the scenario's class (statuses as their enum numbers).
        /// </summary>
        private static void Registro(System.Data.SqlClient.SqlConnection conexao, Cenario c, int idUsuario, int idEmpresa, int publico, int naTurma, int? naAgenda, int noCurso, string niveis)
        {
            // IdAgenda and IdAula reuse the class id, and a conclusion date is set only when the
            // course status is 3. A null schedule status stands for a learner with no attendance
            // recorded yet.
            var s = c.S;
            RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencialUsuarioRegistro", new
            {
                IdUsuario = idUsuario, c.IdCurso, IdEmpresa = idEmpresa, c.IdTurma, IdAgenda = c.IdTurma, IdAula = c.IdTurma, DataDoRegistro = new DateTime(2024, 3, 10),
                DataDaAgenda = new DateTime(2024, 3, 10), DataConclusaoCurso = noCurso == 3 ? new DateTime(2024, 3, 10) : (DateTime?)null, EhHistorico = false,
                StatusNaTurma = naTurma, Publico = publico, StatusNaAgenda = naAgenda, StatusNoCurso = noCurso, MediaPreNaAula = 8m, MediaPreNoCurso = 7.5m,
                CargaHorariaDoCurso = 2.5m, QuantidadeDeAulas = 1, TituloDoCurso = "Curso " + s, TituloDaAula = "Aula " + s, TituloDaTurma = "Turma " + s,
                CategoriasCursoConcatenadas = "Segurança, ", CompetenciasCursoConcatenadas = "Liderança, ", OrigensConcatenadas = "Interna",
                Instituicao = "Instituto " + s, NomeDaEmpresa = "Empresa " + s, DepartamentoNiveis = niveis
            });
        }

        /// <summary>
        /// Removes the exporter setting, then inserts it as lower-case true or false only when novo
        /// is given, so null leaves the setting absent. The report runs synchronously in this
        /// thread, and the blob name it returns is downloaded and opened.
        /// </summary>
        internal static ExcelWorkbook Gerar(Enumeradores.TipoDeOperacao tipo, string parametros, int idUsuario, int tipoDeConteudo = 0, bool? novo = null)
        {
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                conexao.Execute("DELETE FROM Configuracao WHERE Nome = 'EhParaUsarServicoRelPresencialNovo'");
                if (novo != null)
                {
                    conexao.Execute("INSERT INTO Configuracao (Nome, Valor) VALUES ('EhParaUsarServicoRelPresencialNovo', @valor)", new { valor = novo.Value ? "true" : "false" });
                }
            }
            // The factory is asked for the RELATORIO execution, and the same TipoDaTarefa is set
            // on the DTO passed to it.
            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.RELATORIO);
            var nomeDoArquivo = execucao.Gerar(new TarefasInformacaoDTO { TipoDaTarefa = Enumeradores.TipoDaTarefa.RELATORIO, TipoDeOperacao = tipo, TipoDeConteudo = tipoDeConteudo, Parametros = parametros, IdUsuario = idUsuario, IdIdioma = 1 });
            var arquivo = new WebClient().DownloadData(new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nomeDoArquivo).UrlDownload);
            return new ExcelPackage(new MemoryStream(arquivo)).Workbook;
        }

        /// <summary>
        /// The cells of a row from column 1, as invariant texts ("" and null alike).
        /// </summary>
        internal static string[] Linha(ExcelWorksheet planilha, int linha, int colunas) =>
            Enumerable.Range(1, colunas).Select(coluna => Convert.ToString(planilha.Cells[linha, coluna].Value, CultureInfo.InvariantCulture)).Select(valor => valor == "" ? null : valor).ToArray();

        /// <summary>
        /// A March 2024 day in the current culture's short date format, matching date cells the
        /// exporters wrote as text.
        /// </summary>
        private static string Data(int dia) => new DateTime(2024, 3, dia).ToShortDateString();

        [Fact]
        public void OAntigoTreinamentosContaOsAlunosDoCurso()
        {
            var c = Inserir();

            var planilha = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 1, false).Worksheets[1];

            Assert.Equal("Relatório de treinamentos presenciais realizados", planilha.Cells["B1"].Value);
            // 43 columns of the old Treinamentos row, compared as a whole.
            Assert.Equal(new[] { c.IdCurso.ToString(), "Curso " + c.S, "Instituto " + c.S, "Segurança", "Liderança", "Interna", "Curso presencial", "02:30", "2.5",
                "1", "1", "1", "0", "0", "0", "0", "0", "0", "0", "2", "1", "1", "0", "0", "0", "1", "1", "0", "1", "0", "1",
                "7,50", "N/A", "0", "Não", "Sim", "N/A", "N/A", "1", "1", "1", "0", "0" }, Linha(planilha, 5, 43));
            // Caio's record does not produce a second row, because of the manager's restriction.
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void OAntigoTurmasDaUmaLinhaPorTurma()
        {
            var c = Inserir();

            var planilha = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 2, false).Worksheets[1];

            // The old Turmas row has 34 columns; the empty cell after the instructor is expected
            // as null, because Linha maps empty texts to null.
            Assert.Equal(new[] { c.IdCurso.ToString(), "Curso " + c.S, "Segurança", "Liderança", "Interna", "Curso presencial", "02:30", "2.5", "Aula " + c.S, "Turma " + c.S,
                "10", "8", "Iris", null, Data(10), Data(11), "Encerrada", "8", "2", "1", "1", "0", "0", "0", "1", "1", "1", "0", "1", "0", "1", "N/A", "N/A", "N/A" }, Linha(planilha, 5, 34));
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void OAntigoParticipacoesTemUmaLinhaPorAlunoEAgendaEOConsolidado()
        {
            var c = Inserir();

            var pasta = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, false);

            var presencial = pasta.Worksheets[1];
            Assert.Equal(new[] { c.IdCurso.ToString(), "Curso " + c.S, "Segurança", "Liderança", "Interna", "Curso presencial", "02:30", "2.5", "Aula " + c.S, "Turma " + c.S,
                Data(10), "Instituto " + c.S, "A" + c.S, "ana" + c.S + "@exemplo.com", "MAna" + c.S, "Ana " + c.S, "Ativo", "Raiz " + c.S, "Filho " + c.S, "Empresa " + c.S }, Linha(presencial, 5, 20));
            // The level headings on row 4 come from the learners' paths: Ana's "Raiz|Filho" gives
            // two levels.
            Assert.Equal(new[] { "Nível 1", "Nível 2" }, new[] { presencial.Cells["R4"].Value, presencial.Cells["S4"].Value });
            // Bruno's path has one level, so his second level cell is empty.
            Assert.Equal(new object[] { "Bruno " + c.S, "Ativo", "Raiz " + c.S, null, "Voluntário" }, new[] { "P6", "Q6", "R6", "S6", "Z6" }.Select(celula => presencial.Cells[celula].Value));
            // Column AF holds attendance, and row 7 is empty because Caio is left out.
            Assert.Equal(new object[] { "Compareceu", "Faltou", null }, new[] { "AF5", "AF6", "A7" }.Select(celula => presencial.Cells[celula].Value));
            // The third sheet is the consolidated one, with one row per learner.
            var consolidado = pasta.Worksheets[3];
            Assert.Equal(new object[] { "Ana " + c.S, "Raiz " + c.S, "Concluído", "Ativo", "Bruno " + c.S, "Faltou", null },
                new[] { "M5", "O5", "AQ5", "AK5", "M6", "AQ6", "A7" }.Select(celula => consolidado.Cells[celula].Value));
        }

        [Fact]
        public void ONovoTreinamentosContaOsAlunosDoCurso()
        {
            var c = Inserir();

            // The new exporter's sheets are looked up by name. Its 46 columns add the registration
            // date Data(1) and the class status "Encerrada" next to the old ones.
            var planilha = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 1, true).Worksheets["Treinamentos"];

            Assert.Equal(new[] { c.IdCurso.ToString(), "Curso " + c.S, "Instituto " + c.S, "Segurança", "Liderança", "Interna", "Curso presencial", Data(1), "Encerrada", "02:30", "2.5",
                "1", "1", "1", "0", "0", "0", "0", "0", "0", "0", "2", "1", "1", "0", "0", "0", "0", "1", "1", "0", "1", "0", "1",
                "7,50", "N/A", "0", "Não", "Sim", "N/A", "N/A", "1", "1", "1", "0", "0" }, Linha(planilha, 5, 46));
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void ONovoTurmasDaUmaLinhaPorTurma()
        {
            var c = Inserir();

            // The new Turmas row reorders the old columns and adds the average "8,00".
            var planilha = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 2, true).Worksheets["TurmasPresenciais"];

            Assert.Equal(new[] { c.IdCurso.ToString(), "Curso " + c.S, "Segurança", "Liderança", "Interna", "Curso presencial", "Aula " + c.S, "Turma " + c.S, "02:30", "2.5",
                "Iris", null, "10", "8", Data(10), Data(11), "Encerrada", "8,00", "N/A", "8", "2", "1", "1", "0", "0", "0", "1", "1", "1", "0", "1", "0", "1", "0" }, Linha(planilha, 5, 34));
            Assert.Null(planilha.Cells["A6"].Value);
        }

        [Fact]
        public void ONovoParticipacoesTemUmaLinhaPorAlunoEAgendaEOConsolidado()
        {
            var c = Inserir();

            var pasta = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, true);

            // The new exporter writes exactly these three sheets, in this order.
            Assert.Equal(new[] { "ParticipacaoPresencial", "ParticipacaoConsolidada", "ParticipacaoCancelada" }, pasta.Worksheets.Select(aba => aba.Name));
            var presencial = pasta.Worksheets["ParticipacaoPresencial"];
            // The new sheet keeps the whole path in one cell, "Raiz|Filho", instead of one column
            // per level, and adds the responsible body in AA.
            Assert.Equal(new object[] { "Ana " + c.S, "Ativo", "Raiz " + c.S + "|Filho " + c.S, "Obrigatório", "Qualidade " + c.S, "Compareceu", "Bruno " + c.S, "Faltou", null },
                new[] { "O5", "P5", "Q5", "Z5", "AA5", "AG5", "O6", "AG6", "A7" }.Select(celula => presencial.Cells[celula].Value));
            // Hours and average are written as numbers here, so EPPlus reads them back as doubles.
            Assert.Equal(new object[] { 2.5, 8.0 }, new[] { "J5", "AO5" }.Select(celula => presencial.Cells[celula].Value));
            var consolidado = pasta.Worksheets["ParticipacaoConsolidada"];
            Assert.Equal(new object[] { "Ana " + c.S, "Concluído", "Bruno " + c.S, "Faltou", null }, new[] { "O5", "AK5", "O6", "AK6", "A7" }.Select(celula => consolidado.Cells[celula].Value));
            // No cancelled participation was seeded, so the cancellation sheet has no data row.
            Assert.Null(pasta.Worksheets["ParticipacaoCancelada"].Cells["A5"].Value);
        }

        [Fact]
        public void OsStatusNaTurmaSomamNasMesmasColunasNosDoisExportadores()
        {
            var c = Inserir();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Three extra voluntary learners with other class, schedule and course statuses,
                // one of them without a schedule status, so every count column gets a value.
                foreach (var (nome, naTurma, naAgenda, noCurso) in new[] { ("Dani", 7, (int?)2, 5), ("Edu", 6, (int?)0, 4), ("Fabi", 5, (int?)null, 8) })
                {
                    Registro(conexao, c, RelatoriosDeUsuarios.Usuario(conexao, nome + " " + c.S, c.IdEmpresa).id, c.IdEmpresa, 1, naTurma, naAgenda, noCurso, "Raiz " + c.S);
                }
            }

            var antigo = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 2, false).Worksheets[1];
            var novo = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 2, true).Worksheets["TurmasPresenciais"];

            // The same fourteen counts sit in old columns 18 to 31, after skipping 17, and in new
            // columns 20 to 33, after skipping 19.
            var contagens = new[] { "8", "2", "1", "1", "1", "1", "1", "1", "1", "1", "0", "1", "0", "1" };
            Assert.Equal(contagens, Linha(antigo, 5, 31).Skip(17));
            Assert.Equal(contagens, Linha(novo, 5, 33).Skip(19));
            Assert.Equal("8", novo.Cells["N5"].Text);
        }

        [Fact]
        public void UmaPresencaAindaNaoRegistradaSaiComoNaoInformadoNosDoisExportadores()
        {
            var c = Inserir();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Class status 0, no schedule status and course status 2: a learner whose
                // attendance has not been recorded yet.
                Registro(conexao, c, RelatoriosDeUsuarios.Usuario(conexao, "Gabi " + c.S, c.IdEmpresa).id, c.IdEmpresa, 1, 0, null, 2, "Raiz " + c.S);
            }

            var antigo = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, false).Worksheets[1];
            var novo = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, true).Worksheets["ParticipacaoPresencial"];

            // In the old layout the name is in P and attendance in AF; in the new layout they are
            // in O and AG.
            Assert.Equal(new object[] { "Gabi " + c.S, "Não informado" }, new[] { "P7", "AF7" }.Select(celula => antigo.Cells[celula].Value));
            Assert.Equal(new object[] { "Gabi " + c.S, "Não informado" }, new[] { "O7", "AG7" }.Select(celula => novo.Cells[celula].Value));
        }

        [Fact]
        public void ONovoConsolidadoDaACertificadoEmRenovacaoEAsAvaliacoesComoOAntigo()
        {
            var c = Inserir();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Ana concluded two months ago: certificate valid for 12 months, renewal open after one; post-course evaluation done.
                conexao.Execute(@"UPDATE CursoPresencialUsuarioRegistro SET DataConclusaoCurso = @conclusao, DataDaAgenda = @conclusao, DataDeExpiracaoDoCertificado = @expiracao,
                    ExpiraEm = 12, InicioPeriodoRenovacao = 1, CursoPossuiAvaliacaoPos = 1, StatusDasAvaliacoesCertPosNoCurso = 3 WHERE IdUsuario = @IdAna",
                    new { conclusao = DateTime.Today.AddMonths(-2), expiracao = DateTime.Today.AddMonths(10), c.IdAna });
            }

            var antigo = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, false).Worksheets[3];
            var novo = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, true).Worksheets["ParticipacaoConsolidada"];

            // The same four values are expected in the two consolidated sheets, under different
            // columns.
            Assert.Equal(new object[] { "Ana " + c.S, "Renovar", "Concluída", "N/A" }, new[] { "M5", "AK5", "AR5", "AS5" }.Select(celula => antigo.Cells[celula].Value));
            Assert.Equal(new object[] { "Ana " + c.S, "Renovar", "Concluída", "N/A" }, new[] { "O5", "AM5", "AS5", "AT5" }.Select(celula => novo.Cells[celula].Value));
        }

        [Fact]
        public void OAntigoTurmasDaACadaTurmaSuaListaDeEspera()
        {
            var c = Inserir();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // A second class of the course, recorded after the first, with three on its waiting list.
                RelatoriosDeUsuarios.Inserir(conexao, "RelatorioCursoPresencialCursos", new
                {
                    c.IdCurso, IdTurma = c.IdTurma + 1, TituloDoCurso = "Curso " + c.S, CategoriasCursoConcatenadas = "Segurança, ", CompetenciasCursoConcatenadas = "Liderança, ",
                    OrigensConcatenadas = "Interna", TituloDaAula = "Aula " + c.S, TituloDaTurma = "Turma " + c.S + " B", CargaHorariaDoCurso = 2.5m, DataDoRegistro = new DateTime(2024, 3, 5), QtdListaEspera = 3
                });
            }

            var planilha = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 2, false).Worksheets[1];

            // Each class shows its own waiting list in column Y, 1 and 3, and the class recorded
            // first, on 01/03, comes first.
            Assert.Equal(new[] { "Turma " + c.S, "1", "Turma " + c.S + " B", "3" }, new[] { "J5", "Y5", "J6", "Y6" }.Select(celula => Convert.ToString(planilha.Cells[celula].Value, CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void OAntigoAceitaCursoSemOrigemEAlunoSoDeVideoEDaOStatusDeQuemNaoComecou()
        {
            var c = Inserir();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Both statements run in one command, clearing the origins from the class row and
                // from the learners' records.
                conexao.Execute("UPDATE RelatorioCursoPresencialCursos SET OrigensConcatenadas = NULL WHERE IdCurso = @IdCurso; UPDATE CursoPresencialUsuarioRegistro SET OrigensConcatenadas = NULL WHERE IdCurso = @IdCurso", new { c.IdCurso });
                // Gabi only enrolled, Ivo filling in the pre-test, Hugo concluded the course's videos and never had a schedule.
                Registro(conexao, c, RelatoriosDeUsuarios.Usuario(conexao, "Gabi " + c.S, c.IdEmpresa).id, c.IdEmpresa, 1, 0, null, 1, "Raiz " + c.S);
                Registro(conexao, c, RelatoriosDeUsuarios.Usuario(conexao, "Ivo " + c.S, c.IdEmpresa).id, c.IdEmpresa, 1, 0, null, 10, "Raiz " + c.S);
                // Hugo's record has no class or schedule, only a lesson and a video lesson, whose
                // ids are offset from the class id to stay distinct from it.
                RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencialUsuarioRegistro", new
                {
                    IdUsuario = RelatoriosDeUsuarios.Usuario(conexao, "Hugo " + c.S, c.IdEmpresa).id, c.IdCurso, c.IdEmpresa, IdAula = c.IdTurma + 1, IdVideoAula = c.IdTurma + 2,
                    DataDoRegistro = new DateTime(2024, 3, 10), DataConclusaoCurso = new DateTime(2024, 3, 10), EhHistorico = false, StatusNoCurso = 3, StatusNaVideoAula = 1,
                    CargaHorariaDoCurso = 2.5m, QuantidadeDeAulas = 1, TituloDoCurso = "Curso " + c.S, TituloDaAula = "Video " + c.S, NomeDaEmpresa = "Empresa " + c.S, DepartamentoNiveis = "Raiz " + c.S
                });
            }

            var pasta = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, false);
            var turmas = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 2, false).Worksheets[1];

            // E5 is the origin column, now empty.
            Assert.Equal(new object[] { "Turma " + c.S, null }, new[] { "J5", "E5" }.Select(celula => turmas.Cells[celula].Value));
            Assert.Equal(new object[] { "Ana " + c.S, null }, new[] { "P5", "E5" }.Select(celula => pasta.Worksheets[1].Cells[celula].Value));
            // Hugo appears on the second sheet, anywhere in its first 20 columns of row 5.
            Assert.Contains("Hugo " + c.S, Linha(pasta.Worksheets[2], 5, 20));
            var consolidado = pasta.Worksheets[3];
            // Gabi, with course status 1, is expected as "A iniciar"; Hugo is "Concluído" with an
            // empty AD8; Ivo, with course status 10, is "Em andamento".
            Assert.Equal(new object[] { null, "Gabi " + c.S, "A iniciar", "Hugo " + c.S, "Concluído", null, "Ivo " + c.S, "Em andamento" },
                new[] { "E5", "M7", "AU7", "M8", "AQ8", "AD8", "M9", "AQ9" }.Select(celula => consolidado.Cells[celula].Value));
        }

        [Fact]
        public void OsNiveisDoDepartamentoViramColunasPeloPrimeiroAlunoQueOsTem()
        {
            var c = Inserir();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Ana's path gets five levels, one of them the literal text "null".
                conexao.Execute("UPDATE CursoPresencialUsuarioRegistro SET DepartamentoNiveis = @niveis WHERE IdUsuario = @IdAna", new { niveis = "N1|N2|null|N4|N5", c.IdAna });
            }

            var pasta = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, c.Filtro, c.IdGestor, 3, false);

            var presencial = pasta.Worksheets[1];
            // Five level headings fill columns 18 to 22 because Ana, the first learner, has five
            // levels.
            Assert.Equal(new[] { "Nível 1", "Nível 2", "Nível 3", "Nível 4", "Nível 5" }, Linha(presencial, 4, 22).Skip(17));
            // The "null" level comes out as an empty cell, and the company moves to column 23,
            // after the last level.
            Assert.Equal(new[] { "N1", "N2", null, "N4", "N5", "Empresa " + c.S }, Linha(presencial, 5, 23).Skip(17));
            // Bruno's single level leaves his other four level cells empty.
            Assert.Equal(new[] { "Raiz " + c.S, null, null, null, null, "Empresa " + c.S }, Linha(presencial, 6, 23).Skip(17));
            // In the consolidated sheet the levels follow the name and status from column 15 on.
            Assert.Equal(new[] { "Ana " + c.S, "Ativo", "N1", "N2", null, "N4", "N5", "Empresa " + c.S }, Linha(pasta.Worksheets[3], 5, 20).Skip(12));
        }

        [Fact]
        public void OGestorSemRestricaoVeTodosEOsUsuariosParaConsiderarRestringem()
        {
            var c = Inserir();
            int idDiretor;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // A director with a position and no company, and with no company restriction,
                // unlike the scenario's manager.
                idDiretor = RelatoriosDeUsuarios.Usuario(conexao, "Diretor " + c.S).id;
                var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdUsuario = idDiretor });
                conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao WHERE Id = @idDiretor", new { idPosicao, idDiretor });
            }
            // The closing brace is left off so that the two calls below can end the JSON
            // differently.
            var filtro = "{\"IdUsuarioLogado\":" + idDiretor + ",\"Cursos\":[" + c.IdCurso + "]";

            var todos = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, filtro + "}", idDiretor, 3, true).Worksheets["ParticipacaoPresencial"];
            var soAna = Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, filtro + ",\"UsuariosParaConsiderar\":[" + c.IdAna + "]}", idDiretor, 3, true).Worksheets["ParticipacaoPresencial"];

            // Without a restriction, Caio of the other company appears too.
            Assert.Equal(new object[] { "Ana " + c.S, "Bruno " + c.S, "Caio " + c.S, null }, new[] { "O5", "O6", "O7", "O8" }.Select(celula => todos.Cells[celula].Value));
            // UsuariosParaConsiderar narrows the same report to Ana alone.
            Assert.Equal(new object[] { "Ana " + c.S, null }, new[] { "O5", "O6" }.Select(celula => soAna.Cells[celula].Value));
        }
    }
}
