/*
 * Runs the in-person imports end to end and checks their logs and the rows they write. Planilha
 * builds an xlsx in memory with EPPlus, and Gerar runs the factory's import execution with those
 * bytes serialized inside the filter JSON. Importar then downloads the stored log through the
 * Azure Blob link and splits it into lines: a header, one line per data row, and a closing total.
 * Each test seeds its own courses, classes, sessions and users through RelatoriosDeUsuarios, all
 * suffixed with a fresh random string. Because of that suffix, data left in the shared database by
 * earlier runs never matches the filters.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Fabrica;
using br.ixvanor.produto.lms.dominio.DTO.Importacao;
using Dapper;
using Newtonsoft.Json;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The in-person course, schedule, attendance and budget-profile imports and the attendance web
    /// service, run as the service runs them (the factory's ExecucaoDeImportacoes), with spreadsheets
    /// made here; each checks the stored log and the rows written.
    /// </summary>
    [Collection("Programa")]
    public class ImportacoesPresenciaisTests
    {
        /// <summary>
        /// Cells keep their .NET types, so a DateTime, a number, a text date and a text such as
        /// "4,5" reach the importer as different kinds of cell; null leaves the cell empty. Array
        /// row 0 becomes sheet row 1, the header, so the first data row is reported in the log as
        /// "Linha 2".
        /// </summary>
        private static byte[] Planilha(params object[][] linhas)
        {
            using (var pacote = new ExcelPackage())
            {
                var folha = pacote.Workbook.Worksheets.Add("Planilha1");
                for (var linha = 0; linha < linhas.Length; linha++)
                {
                    for (var coluna = 0; coluna < linhas[linha].Length; coluna++)
                    {
                        folha.Cells[linha + 1, coluna + 1].Value = linhas[linha][coluna];
                    }
                }
                return pacote.GetAsByteArray();
            }
        }

        /// <summary>
        /// Returns the name of the stored log file, which Importar turns into a link. The task id 7
        /// and user and language 1 are fixed, which is why every log header reads "tarefa 7". The
        /// web-service operation is expected to return an empty string instead of a file name, and
        /// to throw when it refuses.
        /// </summary>
        private static string Gerar(Enumeradores.TipoDeOperacao tipo, object parametros) =>
            new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.IMPORTACAO).Gerar(new TarefasInformacaoDTO { Id = 7, TipoDaTarefa = Enumeradores.TipoDaTarefa.IMPORTACAO, TipoDeOperacao = tipo, Parametros = JsonConvert.SerializeObject(parametros), IdUsuario = 1, IdIdioma = 1 });

        private static string[] Importar(Enumeradores.TipoDeOperacao tipo, FiltrosImportacaoDTO filtros)
        {
            // The download link is requested only after Gerar has returned, so the log already
            // exists in storage.
            var log = new WebClient().DownloadData(new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(Gerar(tipo, filtros)).UrlDownload);
            // Splitting on both line-ending styles and dropping empty entries lets the assertions
            // index lines the same way whatever line endings the log was written with.
            return Encoding.UTF8.GetString(log).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A course with a class and a session on 10/03/2024, and the users Ana and Bruno.
        /// </summary>
        private static (string s, int idTurma, int idAgenda, int idAna, int idBruno) Agenda()
        {
            // Eight hex characters from a new Guid make every title and user name unique to this
            // call.
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idCurso = RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencial", new { Titulo = "Oratória " + s });
                var idTurma = RelatoriosDeUsuarios.Inserir(conexao, "TurmaPresencial", new { IdCursoPresencial = idCurso, Nome = "Turma " + s, CargaHoraria = 4m });
                var idAgenda = RelatoriosDeUsuarios.Inserir(conexao, "Agenda", new { IdTurmaPresencial = idTurma, Titulo = "Aula 1", Data = new DateTime(2024, 3, 10) });
                // The imports below find these users both by the lower-case first name plus the
                // suffix and by "M" plus the capitalised name plus the suffix. The users this
                // helper creates are therefore expected to answer to both a login and a
                // registration form.
                return (s, idTurma, idAgenda, RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s).id, RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s).id);
            }
        }

        [Fact]
        public void ACargaDeCursosPresenciaisCriaOuAtualizaCursosETurmasNoRelatorio()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // A course with this title already exists, so the sheet row that carries the same
                // title is expected to update it rather than create a second one.
                RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencial", new { Titulo = "Antigo " + s });
            }
            // Data rows, in order: a complete row whose start is a DateTime and whose end is a
            // text date, both expected to parse; a title-only update whose workload "4,5" is read
            // with a comma decimal as 4.5; a row with no title; and a row whose end date falls
            // before its start.
            var planilha = Planilha(new object[] { "Título", "Carga horária", "Turma", "Data de início", "Data de fim", "Vagas", "Local", "Instrutores" },
                new object[] { "Novo " + s, 8, "Turma A", new DateTime(2024, 3, 1), "02/03/2024", 20, "Sala 1", "Rita" },
                new object[] { "Antigo " + s, "4,5" },
                new object[] { null, 3 },
                new object[] { "Outro " + s, 2, "Turma B", new DateTime(2024, 3, 5), new DateTime(2024, 3, 1) });

            var log = Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoPresencial, new FiltrosImportacaoDTO { TemplateCursoPresencial = planilha });

            Assert.StartsWith("Importação de cursos presenciais - tarefa 7", log[0]);
            // Refused rows still get a log line naming the field or rule that failed. The total
            // counts both outcomes, here 2 imported and 2 refused.
            Assert.Equal(new[] { $"Linha 2 [Novo {s}]: curso criado, turma Turma A criada", $"Linha 3 [Antigo {s}]: curso atualizado", "Linha 4 []: recusada - Título: campo obrigatório",
                $"Linha 5 [Outro {s}]: recusada - Data de fim anterior à data de início", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // The report table keeps one row per language. Filtering languages 1 and 2 and
                // ordering by title then language yields an identical pair for each course,
                // differing only in IdIdioma.
                var linhas = conexao.Query<(string, string, int, decimal, DateTime?, DateTime?, int, string, string, string, int)>(@"SELECT TituloDoCurso, TituloDaTurma, IdIdioma, CargaHorariaDoCurso, DataInicioDaTurma, DataFimDaTurma,
QuantidadeDeVagas, StatusDaTurma, LocalDaTurma, Instrutores, TipoDoCurso FROM RelatorioCursoPresencialCursos WHERE TituloDoCurso LIKE @p AND IdIdioma IN (1, 2) ORDER BY TituloDoCurso, IdIdioma", new { p = "%" + s }).ToList();
                // The course that was only updated has no class, so its class columns are null and
                // its seat count is 0. The new course carries its class data, including the text
                // end date, which is stored as a date.
                Assert.Equal(new[] { ("Antigo " + s, (string)null, 1, 4.5m, (DateTime?)null, (DateTime?)null, 0, (string)null, (string)null, (string)null, 0), ("Antigo " + s, null, 2, 4.5m, null, null, 0, null, null, null, 0),
                    ("Novo " + s, "Turma A", 1, 8m, new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), 20, "Encerrada", "Sala 1", "Rita", 0), ("Novo " + s, "Turma A", 2, 8m, new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), 20, "Encerrada", "Sala 1", "Rita", 0) }, linhas);
                // Exactly one class under the new course, even though the report holds two rows
                // for it, one per language.
                Assert.Equal(1, conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM TurmaPresencial t JOIN CursoPresencial c ON c.Id = t.IdCursoPresencial WHERE c.Titulo = @t", new { t = "Novo " + s }));
            }
        }

        [Fact]
        public void AAgendaIncluiParticipantesNaTurmaEOHistoricoRegistraAPresenca()
        {
            var (s, idTurma, idAgenda, idAna, idBruno) = Agenda();
            // The rows are: the first user by login, the second by registration form, an unknown
            // login, and the first user again, to trigger the duplicate check.
            var planilha = Planilha(new object[] { "Login ou matrícula" }, new object[] { "ana" + s }, new object[] { "MBruno" + s }, new object[] { "carla" + s }, new object[] { "ana" + s });

            var log = Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = planilha, IdAgenda = idAgenda });
            // This history run points at a session id 1000 past the real one. The only expected
            // line reports the unknown user, not the session.
            var historico = Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = Planilha(new object[] { "Login" }, new object[] { "carla" + s }), IdAgenda = idAgenda + 1000, EhHistorico = true });

            // The repeated row is refused with the session id, because the first row already added
            // that user to the session.
            Assert.Equal(new[] { $"Linha 2 [ana{s}]: incluído na agenda de 10/03/2024", $"Linha 3 [MBruno{s}]: incluído na agenda de 10/03/2024", $"Linha 4 [carla{s}]: recusada - Usuário não encontrado: carla{s}",
                $"Linha 5 [ana{s}]: recusada - Usuário já está na agenda {idAgenda}", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            Assert.Equal($"Linha 2 [carla{s}]: recusada - Usuário não encontrado: carla{s}", historico[1]);

            int idOutra;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // A second, earlier session in the same class, used for a history import.
                idOutra = RelatoriosDeUsuarios.Inserir(conexao, "Agenda", new { IdTurmaPresencial = idTurma, Titulo = "Aula 0", Data = new DateTime(2024, 3, 3) });
            }
            // A history import is expected both to add the user to the session and to record
            // attendance, which the log line marks as history.
            log = Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = Planilha(new object[] { "Login" }, new object[] { "ana" + s }), IdAgenda = idOutra, EhHistorico = true });

            Assert.Equal($"Linha 2 [ana{s}]: incluído na agenda de 03/03/2024, presença registrada (histórico)", log[1]);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Each user is enrolled once in the class, even though the first user now belongs
                // to two sessions. Session membership does not duplicate class enrollment.
                Assert.Equal(new[] { idAna, idBruno }, conexao.Query<int>("SELECT IdUsuario FROM MatriculaCursoPresencial WHERE IdTurmaPresencial = @idTurma ORDER BY IdUsuario", new { idTurma }));
                // The report keeps one row per user and session. The history row carries a session
                // status and EhHistorico true, while the regular session row has a null status.
                // The course status values are compared as they stand.
                var registros = conexao.Query<(string, string, DateTime, int?, int, int, DateTime?, bool)>(@"SELECT NomeDoUsuario, TituloDaAula, DataDaAgenda, StatusNaAgenda, StatusNaTurma, StatusNoCurso, DataConclusaoCurso, EhHistorico
FROM RelatorioCursoPresencialUsuarios WHERE IdTurma = @idTurma ORDER BY NomeDoUsuario, DataDaAgenda", new { idTurma }).ToList();
                Assert.Equal(new[] { ("Ana " + s, "Aula 0", new DateTime(2024, 3, 3), (int?)0, 0, 2, (DateTime?)null, true), ("Ana " + s, "Aula 1", new DateTime(2024, 3, 10), null, 0, 2, null, false),
                    ("Bruno " + s, "Aula 1", new DateTime(2024, 3, 10), null, 0, 1, null, false) }, registros);
            }
        }

        [Fact]
        public void APresencaRegistraOStatusNaAgendaECreditaMoedasDeQuemCompareceu()
        {
            var (s, idTurma, idAgenda, idAna, idBruno) = Agenda();
            // Attendance rows must refer to users already placed in the session, so both users are
            // added first.
            Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = Planilha(new object[] { "Login" }, new object[] { "ana" + s }, new object[] { "MBruno" + s }), IdAgenda = idAgenda });
            // The rows are: present with coins; absent in lower case with coins; an unknown
            // session id; and an attendance word that is not accepted. The lower-case absent value
            // is expected to be accepted.
            var planilha = Planilha(new object[] { "Login ou matrícula", "Agenda", "Presença", "Moedas" },
                new object[] { "ana" + s, idAgenda, "Presente", 10 },
                new object[] { "MBruno" + s, idAgenda, "ausente", 10 },
                new object[] { "ana" + s, idAgenda + 1000, "Presente" },
                new object[] { "ana" + s, idAgenda, "Talvez" });

            var log = Importar(Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencial, new FiltrosImportacaoDTO { TemplatePresencaCursoPresencial = planilha });

            // Coins are credited only on the present row. The absent row lists 10 coins but logs
            // no credit.
            Assert.Equal(new[] { $"Linha 2 [ana{s}]: presente na agenda {idAgenda}, 10 moeda(s) creditada(s)", $"Linha 3 [MBruno{s}]: ausente na agenda {idAgenda}",
                $"Linha 4 [ana{s}]: recusada - Agenda não encontrada: {idAgenda + 1000}", $"Linha 5 [ana{s}]: recusada - Presença inválida: Talvez", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                Assert.Equal(new[] { ("Ana " + s, 0, 1, 3, (DateTime?)new DateTime(2024, 3, 10)), ("Bruno " + s, 1, 3, 6, null) },
                    conexao.Query<(string, int, int, int, DateTime?)>("SELECT NomeDoUsuario, StatusNaAgenda, StatusNaTurma, StatusNoCurso, DataConclusaoCurso FROM RelatorioCursoPresencialUsuarios WHERE IdAgenda = @idAgenda ORDER BY NomeDoUsuario", new { idAgenda }));
                Assert.Equal(new[] { (idAna, true), (idBruno, false) }, conexao.Query<(int, bool)>("SELECT IdUsuario, Presente FROM MatriculaCursoPresencial WHERE IdTurmaPresencial = @idTurma ORDER BY IdUsuario", new { idTurma }));
                // Only the present user gets a balance row (10). The absent user has none, not
                // even a zero balance.
                Assert.Equal(new[] { (idAna, 10m) }, conexao.Query<(int, decimal)>("SELECT IdUsuario, Saldo FROM UsuarioSaldo WHERE IdUsuario IN (@idAna, @idBruno)", new { idAna, idBruno }));
            }
            // The course id is read back so the report filter JSON can name it.
            var idCurso = RelatoriosDeUsuarios.Conexao().ExecuteScalar<int>("SELECT IdCursoPresencial FROM TurmaPresencial WHERE Id = @idTurma", new { idTurma });
            // The presence report is generated as the first user and filtered to this course; the
            // sheet is then read by its tab name.
            var presencial = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, "{\"IdUsuarioLogado\":" + idAna + ",\"Cursos\":[" + idCurso + "]}", idAna, 3, true).Worksheets["ParticipacaoPresencial"];
            // Data starts at sheet row 5, and the empty A7 shows there are exactly two participant
            // rows.
            Assert.Equal(new object[] { "Ana " + s, "Compareceu", "Bruno " + s, "Faltou", null }, new[] { "O5", "AG5", "O6", "AG6", "A7" }.Select(celula => presencial.Cells[celula].Value));
        }

        [Fact]
        public void CursoAgendaEPresencaImportadosDaoAoRelatorioAsAulasAConclusaoEAsHorasDoCurso()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The second row repeats the title and changes the workload from 8 to 10. The reports
            // below are therefore expected to show 10:00, not 8:00.
            Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoPresencial, new FiltrosImportacaoDTO
            {
                TemplateCursoPresencial = Planilha(new object[] { "Título", "Carga horária", "Turma" }, new object[] { "Socorros " + s, 8, "PS-02" }, new object[] { "Socorros " + s, 10 })
            });
            int idCurso, idAgenda, idAna;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idCurso = conexao.ExecuteScalar<int>("SELECT Id FROM CursoPresencial WHERE Titulo = @t", new { t = "Socorros " + s });
                var idTurma = conexao.ExecuteScalar<int>("SELECT Id FROM TurmaPresencial WHERE IdCursoPresencial = @idCurso", new { idCurso });
                idAgenda = RelatoriosDeUsuarios.Inserir(conexao, "Agenda", new { IdTurmaPresencial = idTurma, Titulo = "Aula 1", Data = new DateTime(2024, 3, 10) });
                idAna = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s).id;
                // This user is created only so the login in the session sheet resolves; its id is
                // not needed.
                RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s);
            }
            Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = Planilha(new object[] { "Login" }, new object[] { "ana" + s }, new object[] { "bruno" + s }), IdAgenda = idAgenda });
            Importar(Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencial, new FiltrosImportacaoDTO
            {
                TemplatePresencaCursoPresencial = Planilha(new object[] { "Login", "Agenda", "Presença" }, new object[] { "ana" + s, idAgenda, "Presente" }, new object[] { "bruno" + s, idAgenda, "Ausente" })
            });

            var pasta = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, "{\"IdUsuarioLogado\":" + idAna + ",\"Cursos\":[" + idCurso + "]}", idAna, 3, true);

            // Aulas, aulas concluídas, carga horária (HH:MM), nome ... conclusão (%)
            Assert.Equal(new object[] { "1", "1", "10:00", "Ana " + s, "100,00", "1", "0", "10:00", "Bruno " + s, "0,00" },
                new[] { "G5", "H5", "I5", "O5", "AH5", "G6", "H6", "I6", "O6", "AH6" }.Select(celula => pasta.Worksheets["ParticipacaoConsolidada"].Cells[celula].Value));
            Assert.Equal("10:00", pasta.Worksheets["ParticipacaoPresencial"].Cells["I5"].Value);
            // The old exporter: carga horária, nome, aulas, conclusão (%)
            var antigo = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, "{\"IdUsuarioLogado\":" + idAna + ",\"Cursos\":[" + idCurso + "]}", idAna, 3, false).Worksheets[3];
            Assert.Equal(new object[] { "10:00", "Ana " + s, "1", "100,00", "Bruno " + s, "1", "0,00" }, new[] { "G5", "M5", "AA5", "AC5", "M6", "AA6", "AC6" }.Select(celula => antigo.Cells[celula].Value));
            // The old exporter's classes view lists the imported class: curso, título, turma
            var turmas = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, "{\"IdUsuarioLogado\":" + idAna + ",\"Cursos\":[" + idCurso + "]}", idAna, 2, false).Worksheets[1];
            // Text is compared, so the id and the empty A6 come back as strings. The empty A6
            // shows that only the imported class is listed.
            Assert.Equal(new[] { idCurso.ToString(), "Socorros " + s, "PS-02", "" }, new[] { "A5", "B5", "J5", "A6" }.Select(celula => turmas.Cells[celula].Text));
        }

        [Fact]
        public void OCursoEConcluidoNaUltimaAulaQuandoOAlunoCompareceATodasAsAulasDaTurma()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // The platform's course, with its origin, categories and competences in two languages.
                var idDoCurso = RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencial", new { Titulo = "Primeiros " + s });
                // The course's report rows are seeded directly, with origin 7 and category and
                // competence lists ending in ", ". The Origens filter below uses that 7, and the
                // views are expected to show the lists without the trailing separator.
                conexao.Execute("INSERT INTO RelatorioCursoPresencialCursos (IdCurso, IdOrigemDoCurso, IdIdioma, DataDoRegistro, TituloDoCurso, OrigensConcatenadas, CategoriasCursoConcatenadas, CompetenciasCursoConcatenadas) " +
                                "VALUES (@idDoCurso, 7, 1, @data, @t, 'Externa', 'Segurança, ', 'Liderança, '), (@idDoCurso, 7, 2, @data, @t, 'External', 'Safety, ', 'Leadership, ')",
                    new { idDoCurso, data = new DateTime(2024, 1, 1), t = "Primeiros " + s });
            }
            // The title matches the existing course, so the import is expected to add class T1 to
            // it rather than create a new course.
            Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoPresencial, new FiltrosImportacaoDTO { TemplateCursoPresencial = Planilha(new object[] { "Título", "Carga horária", "Turma" }, new object[] { "Primeiros " + s, 8, "T1" }) });
            int idCurso, idTurma, idAgenda, idAgenda2, idAna;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idCurso = conexao.ExecuteScalar<int>("SELECT Id FROM CursoPresencial WHERE Titulo = @t", new { t = "Primeiros " + s });
                idTurma = conexao.ExecuteScalar<int>("SELECT Id FROM TurmaPresencial WHERE IdCursoPresencial = @idCurso", new { idCurso });
                idAgenda = RelatoriosDeUsuarios.Inserir(conexao, "Agenda", new { IdTurmaPresencial = idTurma, Titulo = "Aula 1", Data = new DateTime(2024, 3, 10) });
                idAgenda2 = RelatoriosDeUsuarios.Inserir(conexao, "Agenda", new { IdTurmaPresencial = idTurma, Titulo = "Aula 2", Data = new DateTime(2024, 3, 17) });
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                // The leader's position becomes the parent of both users' positions. The update
                // below gives those child positions a unit and a job, which the consolidated view
                // shows together with the leader's name.
                var idPosicaoDoLider = RelatoriosDeUsuarios.Usuario(conexao, "Lider " + s, idEmpresa).idPosicao;
                idAna = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, idPosicaoDoLider).id;
                RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa, idPosicaoDoLider);
                conexao.Execute("UPDATE Posicao SET IdUnidade = @idUnidade, IdCargo = @idCargo WHERE IdPosicaoPai = @idPosicaoDoLider", new { idPosicaoDoLider,
                    idUnidade = RelatoriosDeUsuarios.Inserir(conexao, "Unidade", new { Nome = "Unidade " + s }), idCargo = RelatoriosDeUsuarios.Inserir(conexao, "Cargo", new { Nome = "Cargo " + s }) });
            }
            // The later session first.
            foreach (var agenda in new[] { idAgenda2, idAgenda })
            {
                // The results asserted below are the same as they would be had the sessions been
                // filled in date order, so import order does not change them.
                Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = Planilha(new object[] { "Login" }, new object[] { "ana" + s }, new object[] { "MBruno" + s }), IdAgenda = agenda });
            }
            // The attendance rows are also out of date order. The first user is present at both
            // sessions; the second is present at the earlier one and absent at the later one.
            Importar(Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencial, new FiltrosImportacaoDTO
            {
                TemplatePresencaCursoPresencial = Planilha(new object[] { "Login", "Agenda", "Presença" }, new object[] { "ana" + s, idAgenda2, "Presente" }, new object[] { "ana" + s, idAgenda, "Presente" },
                    new object[] { "MBruno" + s, idAgenda, "Presente" }, new object[] { "MBruno" + s, idAgenda2, "Ausente" })
            });

            // With 2 sessions, the first user attended 2 of 2, giving 100 on both rows. The
            // course's conclusion date is set only on the later session's row, to that session's
            // date. The second user attended 1 of 2, giving 50. Each row's DataDoRegistro is its
            // own session's date.
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Statuses in the course and in the class, conclusion, %, and the report's date: the session's
                Assert.Equal(new[] { ("Ana " + s, "Aula 1", 2, 1, (DateTime?)null, 100m, new DateTime(2024, 3, 10)), ("Ana " + s, "Aula 2", 3, 1, new DateTime(2024, 3, 17), 100m, new DateTime(2024, 3, 17)),
                    ("Bruno " + s, "Aula 1", 2, 0, null, 50m, new DateTime(2024, 3, 10)), ("Bruno " + s, "Aula 2", 6, 3, null, 50m, new DateTime(2024, 3, 17)) },
                    conexao.Query<(string, string, int, int, DateTime?, decimal, DateTime)>(@"SELECT NomeDoUsuario, TituloDaAula, StatusNoCurso, StatusNaTurma, DataConclusaoCurso, PorcentagemDeConclusaoDoCurso, DataDoRegistro
FROM RelatorioCursoPresencialUsuarios WHERE IdTurma = @idTurma ORDER BY NomeDoUsuario, DataDaAgenda", new { idTurma }));
            }
            // The date range spans both sessions, and origin 7 matches the seeded report rows. The
            // filter keys are spelled as the report reads them.
            var filtro = "{\"IdUsuarioLogado\":" + idAna + ",\"Cursos\":[" + idCurso + "],\"Origens\":[7],\"DataRealiazacaoDe\":\"2024-03-05\",\"DataRealiazacaoAte\":\"2024-03-20\"}";
            // The old exporter's trainings view: categorias, competências, aulas, turmas, treinados, ausentes, certificados, usuários únicos
            var treinamentos = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, filtro, idAna, 1, false).Worksheets[1];
            // The category and competence lists appear without the trailing ", " they were seeded
            // with.
            Assert.Equal(new object[] { "Segurança", "Liderança", "Externa", "2", "1", "1", "1", "1", "1" }, new[] { "D5", "E5", "F5", "J5", "K5", "Z5", "AC5", "AM5", "AN5" }.Select(celula => treinamentos.Cells[celula].Text));
            // Its classes view: categorias, competências, turma, inscritos, treinados, ausentes
            var turmas = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, filtro, idAna, 2, false).Worksheets[1];
            // Both users are registered, giving 2; one attended all sessions and one missed a
            // session.
            Assert.Equal(new object[] { "Segurança", "Liderança", "T1", "2", "1", "1", "" }, new[] { "C5", "D5", "J5", "S5", "Z5", "AC5", "A6" }.Select(celula => turmas.Cells[celula].Text));
            // Its consolidated view: categorias, competências, nome, empresa, unidade, cargo, líder, conclusão, %, status
            var consolidada = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.CursosPresencial, filtro, idAna, 3, false).Worksheets[3];
            // The conclusion date is shown as day/month/year text, with the status Concluído.
            Assert.Equal(new[] { "Segurança", "Liderança", "Ana " + s, "Empresa " + s, "Unidade " + s, "Cargo " + s, "Lider " + s, "17/03/2024", "100,00", "Concluído" }, new[] { "C5", "D5", "M5", "O5", "P5", "R5", "W5", "AB5", "AC5", "AO5" }.Select(celula => consolidada.Cells[celula].Text));
            // The second user, with one session missed, shows 50,00 and Faltou.
            Assert.Equal(new[] { "Bruno " + s, "50,00", "Faltou" }, new[] { "M6", "AC6", "AO6" }.Select(celula => consolidada.Cells[celula].Text));
        }

        [Fact]
        public void OWebServiceRegistraAPresencaSemArquivoERecusaQuemNaoEstaNaAgenda()
        {
            var (s, idTurma, idAgenda, idAna, idBruno) = Agenda();
            // The web service works only on users already in the session, so only the first user
            // is added.
            Importar(Enumeradores.TipoDeOperacao.ImportacaoAgendasCursoPresencial, new FiltrosImportacaoDTO { TemplateAgendaCursoPresencial = Planilha(new object[] { "Login" }, new object[] { "ana" + s }), IdAgenda = idAgenda });

            // A successful web-service call stores no file, so the result is an empty string.
            Assert.Equal(string.Empty, Gerar(Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencialWebService, new PresencaAlunoDTO { IdAgenda = idAgenda, IdUsuario = idAna, Status = 2 }));
            // A user who is not in the session makes the call throw instead of writing a refused
            // line to a log.
            var erro = Assert.ThrowsAny<Exception>(() => Gerar(Enumeradores.TipoDeOperacao.ImportacaoPresencaCursoPresencialWebService, new PresencaAlunoDTO { IdAgenda = idAgenda, IdUsuario = idBruno, Status = 0 }));

            Assert.Equal($"Usuário {idBruno} não está na agenda {idAgenda}", erro.Message);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Only the accepted call left a record, and it keeps the status value sent (2).
                // The class and course status columns are compared as they stand.
                Assert.Equal(new[] { (idAna, 2, 7, 1) }, conexao.Query<(int, int, int, int)>("SELECT IdUsuario, StatusNaAgenda, StatusNaTurma, StatusNoCurso FROM CursoPresencialUsuarioRegistro WHERE IdAgenda = @idAgenda", new { idAgenda }));
            }
        }

        [Fact]
        public void OsPerfisDeOrcamentoSaoCriadosOuAtualizadosNoPlanoEUmPlanoInexistenteRecusaTudo()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idPlano;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idPlano = RelatoriosDeUsuarios.Inserir(conexao, "PlanoOrcamento", new { Nome = "Plano " + s });
                // An existing profile in the plan, so the sheet's row with the same name is
                // expected to update its value from 100 to 250.
                RelatoriosDeUsuarios.Inserir(conexao, "PerfilOrcamento", new { IdPlanoOrcamento = idPlano, Nome = "Analista", Valor = 100m });
            }
            // The rows are: a new profile with a fractional number, the existing one with a text
            // number, one with no name, and one with a negative value.
            var planilha = Planilha(new object[] { "Perfil", "Valor" }, new object[] { "Gerente", 1000.5 }, new object[] { "Analista", "250" }, new object[] { null, 5 }, new object[] { "Estagiário", -1 });

            var log = Importar(Enumeradores.TipoDeOperacao.ImportacaoPerfilOrcamento, new FiltrosImportacaoDTO { TemplatePerfilOrcamento = planilha, IdPlanoOrcamento = idPlano });
            var semPlano = Importar(Enumeradores.TipoDeOperacao.ImportacaoPerfilOrcamento, new FiltrosImportacaoDTO { TemplatePerfilOrcamento = planilha, IdPlanoOrcamento = idPlano + 1000 });

            // The value is logged with a comma decimal, so 1000.5 appears as "1000,5".
            Assert.Equal(new[] { "Linha 2 [Gerente]: perfil criado, valor 1000,5", "Linha 3 [Analista]: perfil atualizado, valor 250", "Linha 4 []: recusada - Perfil: campo obrigatório",
                "Linha 5 [Estagiário]: recusada - Valor: campo obrigatório, maior ou igual a zero", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            // An unknown plan refuses every row, with the plan id in each reason.
            Assert.Equal($"Linha 2 [Gerente]: recusada - Plano de orçamento não encontrado: {idPlano + 1000}", semPlano[1]);
            // All four rows are refused and nothing is imported when the plan does not exist.
            Assert.Equal("Total: 0 importada(s), 4 recusada(s)", semPlano.Last());
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Only the run with the real plan changed rows: the updated profile and the
                // created one, ordered by name.
                Assert.Equal(new[] { ("Analista", 250m), ("Gerente", 1000.5m) }, conexao.Query<(string, decimal)>("SELECT Nome, Valor FROM PerfilOrcamento WHERE IdPlanoOrcamento = @idPlano ORDER BY Nome", new { idPlano }));
            }
        }
    }
}
