/*
 * Runs the online-course, content and coin imports end to end and checks their logs and the rows
 * they write. Planilha builds an xlsx in memory with EPPlus. Importar runs the factory's import
 * execution and downloads the stored result as raw bytes: plain log text for a single import, or a
 * zip for the combined imports. Linhas and LinhasDoZip split those bytes into lines. Each test
 * creates its own data with a fresh random suffix, so only rows from this run match the filters.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.geradorderelatorios.Fabrica;
using br.ixvanor.produto.lms.dominio.DTO.Importacao;
using Dapper;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The online-course, content and coin imports, run as the service runs them (the factory's
    /// ExecucaoDeImportacoes), with spreadsheets made here; each checks the stored log and the rows
    /// written.
    /// </summary>
    [Collection("Programa")]
    public class ImportacoesTests
    {
        /// <summary>
        /// Internal so other test classes can build sheets with the same header row.
        /// </summary>
        internal static readonly string[] CabecalhoParticipacao = { "Login ou matrícula", "Curso", "Turma", "Status", "Nota", "Data de início", "Data de conclusão", "Moedas" };
        private static readonly string[] CabecalhoConteudo = { "Identificador", "Título", "Origem", "Categoria", "Carga horária" };
        internal static readonly string[] CabecalhoParticipacaoConteudo = { "Identificador do conteúdo", "Login ou matrícula", "Situação", "Data" };

        /// <summary>
        /// Row 0 is the header, so the first data row is reported as "Linha 2". A null value leaves
        /// its cell empty.
        /// </summary>
        internal static byte[] Planilha(params object[][] linhas)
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
        /// The task id is fixed at 7 and the language at 1. The user id defaults to 1 but can be
        /// changed, which the content test uses to see it in the log header.
        /// </summary>
        internal static byte[] Importar(Enumeradores.TipoDeOperacao tipo, FiltrosImportacaoDTO filtros, int idUsuario = 1)
        {
            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.IMPORTACAO);
            var nomeDoArquivo = execucao.Gerar(new TarefasInformacaoDTO { Id = 7, TipoDaTarefa = Enumeradores.TipoDaTarefa.IMPORTACAO, TipoDeOperacao = tipo, Parametros = JsonConvert.SerializeObject(filtros), IdUsuario = idUsuario, IdIdioma = 1 });
            return new WebClient().DownloadData(new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nomeDoArquivo).UrlDownload);
        }

        private static string[] Linhas(byte[] log) => Encoding.UTF8.GetString(log).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

        private static string[] LinhasDoZip(byte[] zip, string nome)
        {
            // The zip is opened from memory, so no temporary file is needed to read an entry.
            using (var arquivo = new ZipFile(new MemoryStream(zip)))
            using (var leitor = new MemoryStream())
            {
                arquivo.GetInputStream(arquivo.GetEntry(nome)).CopyTo(leitor);
                return Linhas(leitor.ToArray());
            }
        }

        private static (string s, int idAna, int idBruno) DoisUsuarios()
        {
            // Eight hex characters from a new Guid make the users' names unique to this call.
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                return (s, RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s).id, RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s).id);
            }
        }

        [Fact]
        public void ACargaDeCursosCriaOuAtualizaCursosETurmasERecusaLinhasIncompletas()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // The existing course has a workload of 1 and an institution, so the update row
                // below can show which fields change.
                RelatoriosDeUsuarios.Inserir(conexao, "CursoOnline", new { Titulo = "Antigo " + s, CargaHoraria = 1m, Instituicao = "Escola A" });
            }
            // The update row gives the workload as the text "4" and leaves the institution empty.
            // The last row has a workload that is not a number.
            var planilha = Planilha(new object[] { "Título", "Carga horária", "Instituição", "Turma" },
                new object[] { "Novo " + s, 2.5, "Escola B", "Turma 1" },
                new object[] { "Antigo " + s, "4", null, null },
                new object[] { null, 3, "Escola C", null },
                new object[] { "Outro " + s, "muito", null, null });

            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoOnline, new FiltrosImportacaoDTO { TemplateCurso = planilha }));

            Assert.StartsWith("Importação de cursos on-line - tarefa 7", log[0]);
            // Invalid values are echoed in the reason, so "muito" appears in parentheses.
            Assert.Equal(new[] { $"Linha 2 [Novo {s}]: curso criado, turma Turma 1 criada", $"Linha 3 [Antigo {s}]: curso atualizado", "Linha 4 []: recusada - Título: campo obrigatório", $"Linha 5 [Outro {s}]: recusada - Carga horária: valor inválido (muito)", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var cursos = conexao.Query<(string, decimal, string, int, string)>("SELECT c.Titulo, c.CargaHoraria, c.Instituicao, c.IdIdioma, t.Nome FROM CursoOnline c LEFT JOIN TurmaOnline t ON t.IdCursoOnline = c.Id WHERE c.Titulo LIKE @p ORDER BY c.Titulo", new { p = "%" + s }).ToList();
                // The updated course keeps its old institution, so an empty cell does not
                // overwrite a stored value; its workload becomes 4. The new course gets its class,
                // and both courses are stored with language 1.
                Assert.Equal(new[] { ("Antigo " + s, 4m, "Escola A", 1, (string)null), ("Novo " + s, 2.5m, "Escola B", 1, "Turma 1") }, cursos);
            }
        }

        [Fact]
        public void AParticipacaoRegistraRodadasNotasEMoedasQueORelatorioMostra()
        {
            var (s, idAna, idBruno) = DoisUsuarios();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idCurso = RelatoriosDeUsuarios.Inserir(conexao, "CursoOnline", new { Titulo = "Excel " + s });
                RelatoriosDeUsuarios.Inserir(conexao, "TurmaOnline", new { IdCursoOnline = idCurso, Nome = "Turma " + s });
            }
            // The rows are: a complete row whose start date is text; the registration form with
            // coins but an in-progress status; an unknown user; an unknown course; an unknown
            // class; and a status word that is not accepted.
            var planilha = Planilha(CabecalhoParticipacao,
                new object[] { "ana" + s, "Excel " + s, "Turma " + s, "Concluído", 9, "01/03/2024", new DateTime(2024, 3, 10), 50 },
                new object[] { "MBruno" + s, "Excel " + s, null, "Em andamento", null, new DateTime(2024, 3, 5), null, 20 },
                new object[] { "carla" + s, "Excel " + s, null, "Concluído" },
                new object[] { "ana" + s, "Word " + s, null, "Concluído" },
                new object[] { "ana" + s, "Excel " + s, "Turma X", "Concluído" },
                new object[] { "ana" + s, "Excel " + s, null, "Terminado" });

            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoOnlineEParticipacao, new FiltrosImportacaoDTO { TemplateParticipacao = planilha }));

            // The status is logged as a name without accents or spaces. Coins are credited only on
            // the concluded row.
            Assert.Equal(new[] { $"Linha 2 [ana{s}]: rodada 1 registrada (Concluido), 50 moeda(s) creditada(s)", $"Linha 3 [MBruno{s}]: rodada 1 registrada (EmAndamento)",
                $"Linha 4 [carla{s}]: recusada - Usuário não encontrado: carla{s}", $"Linha 5 [ana{s}]: recusada - Curso não encontrado: Word {s}",
                $"Linha 6 [ana{s}]: recusada - Turma não encontrada: Turma X", $"Linha 7 [ana{s}]: recusada - Status: valor inválido (Terminado)", "Total: 2 importada(s), 4 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                Assert.Equal(50m, conexao.ExecuteScalar<decimal>("SELECT Saldo FROM UsuarioSaldo WHERE IdUsuario = @idAna", new { idAna }));
                // The in-progress row listed 20 coins, but the second user has no balance row at
                // all.
                Assert.Equal(0, conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM UsuarioSaldo WHERE IdUsuario = @idBruno", new { idBruno }));
            }
            var relatorio = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioCursosOnlineSimplificado, "{\"Periodo\":\"Inscricao\"}", idAna);
            // Data starts at sheet row 6, so Dimension.End.Row - 5 counts every data row. Column
            // 11 holds the course title and selects this run's rows.
            var linhas = Enumerable.Range(6, relatorio.Dimension.End.Row - 5).Where(l => relatorio.Cells[l, 11].Value as string == "Excel " + s).ToList();
            // The text start date and the DateTime conclusion both come out as day/month/year
            // without leading zeros.
            Assert.Equal(new object[] { "Ana " + s, "Excel " + s, "Turma " + s, "1", "Concluído", "9", "1/3/2024", "1/3/2024", "10/3/2024" }, new[] { 1, 11, 12, 13, 14, 15, 16, 17, 18 }.Select(c => relatorio.Cells[linhas[0], c].Value));
            Assert.Equal(new object[] { "Bruno " + s, "Em andamento" }, new[] { 1, 14 }.Select(c => relatorio.Cells[linhas[1], c].Value));
        }

        [Fact]
        public void SemNovaRodadaAUltimaRodadaEAtualizadaEComNovaRodadaOutraEAberta()
        {
            var (s, idAna, _) = DoisUsuarios();
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                RelatoriosDeUsuarios.Inserir(conexao, "CursoOnline", new { Titulo = "Excel " + s });
            }
            Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoOnlineEParticipacao, new FiltrosImportacaoDTO { TemplateParticipacao = Planilha(CabecalhoParticipacao, new object[] { "ana" + s, "Excel " + s, null, "Reprovado", 3 }) });
            // Without NovaRodada, this row is expected to update round 1 rather than open a new
            // round.
            Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoOnlineEParticipacao, new FiltrosImportacaoDTO { TemplateParticipacao = Planilha(CabecalhoParticipacao, new object[] { "ana" + s, "Excel " + s, null, "Em andamento" }) });
            // The status is given as the text "3", which is expected to be read and logged as
            // Concluido.
            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoOnlineEParticipacao, new FiltrosImportacaoDTO { NovaRodada = true, TemplateParticipacao = Planilha(CabecalhoParticipacao, new object[] { "ana" + s, "Excel " + s, null, "3", 8 }) }));

            Assert.Equal($"Linha 2 [ana{s}]: rodada 2 registrada (Concluido)", log[1]);
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var rodadas = conexao.Query<(int, int, int?, int)>("SELECT NumeroRodada, Status, Nota, Andamento FROM CursoOnlineUsuario WHERE IdUsuario = @idAna ORDER BY NumeroRodada", new { idAna }).ToList();
                // Round 1 keeps the grade of 3 from the first import, because the second import
                // left the grade empty. Round 2 is concluded with progress 100.
                Assert.Equal(new[] { (1, 2, (int?)3, 0), (2, 3, (int?)8, 100) }, rodadas);
            }
        }

        [Fact]
        public void CursoEParticipacaoGuardaOsDoisLogsNoZipComOsCursosPrimeiro()
        {
            var (s, idAna, _) = DoisUsuarios();
            // The second course row repeats the title with a negative workload, so it is refused.
            var cursos = Planilha(new object[] { "Título", "Carga horária", "Instituição", "Turma" }, new object[] { "Excel " + s, 2, null, "T1" }, new object[] { "Excel " + s, -1 });
            var participacoes = Planilha(CabecalhoParticipacao, new object[] { "ana" + s, "Excel " + s, "T1", "Concluido" }, new object[] { "bruno" + s, "Word " + s, null, "Concluido" });

            // Courses are processed before participations, so the participation row can find the
            // course and class T1 that the same call created.
            var zip = Importar(Enumeradores.TipoDeOperacao.ImportacaoCursoEParticipacao, new FiltrosImportacaoDTO { TemplateCurso = cursos, TemplateParticipacao = participacoes });

            // Each log is a separate entry in the zip, with its own header and total.
            Assert.Equal(new[] { $"Linha 2 [Excel {s}]: curso criado, turma T1 criada", $"Linha 3 [Excel {s}]: recusada - Carga horária: campo obrigatório, maior ou igual a zero", "Total: 1 importada(s), 1 recusada(s)" }, LinhasDoZip(zip, "cursos.txt").Skip(1));
            Assert.Equal(new[] { $"Linha 2 [ana{s}]: rodada 1 registrada (Concluido)", $"Linha 3 [bruno{s}]: recusada - Curso não encontrado: Word {s}", "Total: 1 importada(s), 1 recusada(s)" }, LinhasDoZip(zip, "participacoes.txt").Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                Assert.Equal("T1", conexao.ExecuteScalar<string>("SELECT t.Nome FROM CursoOnlineUsuario r JOIN TurmaOnline t ON t.Id = r.IdTurmaOnline WHERE r.IdUsuario = @idAna", new { idAna }));
            }
        }

        [Fact]
        public void ACargaDeConteudosCriaCadaUmComSuaPrimeiraVersaoERecusaIdentificadorRepetido()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The third row repeats the first identifier inside the same sheet; the fourth has no
            // title.
            var planilha = Planilha(CabecalhoConteudo, new object[] { "OA1-" + s, "Guia " + s, "Interno", "Vendas", 1.5 }, new object[] { "OA2-" + s, "Vídeo " + s }, new object[] { "OA1-" + s, "Cópia " + s }, new object[] { "OA3-" + s, null });

            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoConteudoObjetoDeAprendizagem, new FiltrosImportacaoDTO { TemplateConteudo = planilha }, 5));

            // Only the first 75 characters are compared; they include user 5, passed to Importar.
            Assert.Equal("Importação de conteúdos (objetos de aprendizagem) pelo usuário 5 - tarefa 7", log[0].Substring(0, 75));
            Assert.Equal(new[] { $"Linha 2 [OA1-{s}]: conteúdo criado", $"Linha 3 [OA2-{s}]: conteúdo criado", $"Linha 4 [OA1-{s}]: recusada - Identificador já cadastrado: OA1-{s}", $"Linha 5 [OA3-{s}]: recusada - Título: campo obrigatório", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var conteudos = conexao.Query<(string, string, string, decimal?, string, int)>("SELECT c.Titulo, c.Origem, c.CategoriaUnica, c.CargaHoraria, c.Status, v.Versao FROM Conteudo c JOIN ConteudoVersao v ON v.IdConteudo = c.Id WHERE c.IdentificadorCliente LIKE @p ORDER BY c.IdentificadorCliente", new { p = "%" + s }).ToList();
                // Both contents start at version 1 with status Publicado. The optional columns of
                // the second are left null.
                Assert.Equal(new[] { ("Guia " + s, "Interno", "Vendas", (decimal?)1.5m, "Publicado", 1), ("Vídeo " + s, (string)null, (string)null, (decimal?)null, "Publicado", 1) }, conteudos);
            }
        }

        [Fact]
        public void OPEExecutadoRegistraAConclusaoDeCadaUsuarioNumConteudoQueORelatorioMostra()
        {
            var (s, idAna, _) = DoisUsuarios();
            // Rows are matched to a content by title. The first row creates it and the second
            // reuses it; the last row has no conclusion date.
            var planilha = Planilha(new object[] { "Login ou matrícula", "Título", "Carga horária", "Data de conclusão" },
                new object[] { "ana" + s, "Mentoria " + s, 4, new DateTime(2024, 5, 2) },
                new object[] { "bruno" + s, "Mentoria " + s, 4, "03/05/2024" },
                new object[] { "carla" + s, "Mentoria " + s, 4, "03/05/2024" },
                new object[] { "ana" + s, "Leitura " + s, 2, null });

            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoConteudoDePEExecutado, new FiltrosImportacaoDTO { TemplateConteudo = planilha }));

            Assert.Equal(new[] { $"Linha 2 [ana{s}]: conteúdo criado, conclusão registrada", $"Linha 3 [bruno{s}]: conteúdo existente, conclusão registrada", $"Linha 4 [carla{s}]: recusada - Usuário não encontrado: carla{s}", $"Linha 5 [ana{s}]: recusada - Data de conclusão: campo obrigatório", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            var relatorio = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioConteudoCMS, "{}", idAna);
            // Data starts at sheet row 5. Column 2 holds the content title.
            var linhas = Enumerable.Range(5, relatorio.Dimension.End.Row - 4).Where(l => relatorio.Cells[l, 2].Value as string == "Mentoria " + s).ToList();
            Assert.Equal(new object[] { "Mentoria " + s, "PE executado", "1", "Ana " + s, "Concluído" }, new[] { 2, 3, 7, 13, 15 }.Select(c => relatorio.Cells[linhas[0], c].Value));
            Assert.Equal(new object[] { "Bruno " + s, "Concluído" }, new[] { 13, 15 }.Select(c => relatorio.Cells[linhas[1], c].Value));
        }

        [Fact]
        public void AParticipacaoEmConteudoVaiParaAUltimaVersaoEAtualizaORegistroDoUsuario()
        {
            var (s, idAna, idBruno) = DoisUsuarios();
            int v2;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Version 2 is the latest version. The second user already has an in-progress
                // record on it.
                var idConteudo = RelatoriosDeUsuarios.Inserir(conexao, "Conteudo", new { Titulo = "Guia " + s, IdentificadorCliente = "G-" + s, Status = "Publicado" });
                RelatoriosDeUsuarios.Inserir(conexao, "ConteudoVersao", new { IdConteudo = idConteudo, Versao = 1 });
                v2 = RelatoriosDeUsuarios.Inserir(conexao, "ConteudoVersao", new { IdConteudo = idConteudo, Versao = 2 });
                RelatoriosDeUsuarios.Inserir(conexao, "ConteudoAluno", new { IdConteudoVersao = v2, IdUsuario = idBruno, Situacao = "Em andamento", Data = new DateTime(2024, 1, 1) });
            }
            var planilha = Planilha(CabecalhoParticipacaoConteudo,
                new object[] { "G-" + s, "ana" + s, "Em andamento", new DateTime(2024, 6, 1) },
                new object[] { "G-" + s, "bruno" + s, "Concluído", "02/06/2024" },
                new object[] { "X-" + s, "ana" + s, "Concluído" },
                new object[] { "G-" + s, "ana" + s, null });

            // The first user gets a new record and the second user's record is expected to be
            // updated. An unknown identifier and an empty status are refused.
            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoConteudoObjetoDeAprendizagemParticipantes, new FiltrosImportacaoDTO { TemplateParticipacaoConteudo = planilha }));

            Assert.Equal(new[] { $"Linha 2 [ana{s}]: participação registrada em Guia {s} (versão 2)", $"Linha 3 [bruno{s}]: participação atualizada em Guia {s} (versão 2)", $"Linha 4 [ana{s}]: recusada - Conteúdo não encontrado: X-{s}", $"Linha 5 [ana{s}]: recusada - Situação: campo obrigatório", "Total: 2 importada(s), 2 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var participacoes = conexao.Query<(int, int, string, DateTime)>("SELECT IdUsuario, IdConteudoVersao, Situacao, Data FROM ConteudoAluno WHERE IdUsuario IN @ids ORDER BY IdUsuario", new { ids = new[] { idAna, idBruno } }).ToList();
                // Both records point to version 2. The second user's existing row was updated with
                // the new status and the text date, not duplicated.
                Assert.Equal(new[] { (idAna, v2, "Em andamento", new DateTime(2024, 6, 1)), (idBruno, v2, "Concluído", new DateTime(2024, 6, 2)) }, participacoes);
            }
        }

        [Fact]
        public void ConteudoEParticipacaoGuardaOsDoisLogsNoZipComOsConteudosPrimeiro()
        {
            var (s, idAna, _) = DoisUsuarios();
            var conteudos = Planilha(CabecalhoConteudo, new object[] { "OA-" + s, "Guia " + s }, new object[] { "OB-" + s, null });
            var participacoes = Planilha(CabecalhoParticipacaoConteudo, new object[] { "OA-" + s, "ana" + s, "Concluído" }, new object[] { "OB-" + s, "ana" + s, "Concluído" });

            // Contents are processed first, so the participation in the content created by the
            // same call succeeds. The refused content's identifier is then unknown to the
            // participation step.
            var zip = Importar(Enumeradores.TipoDeOperacao.ImportacaoConteudoObjetoDeAprendizagemEParticipantes, new FiltrosImportacaoDTO { TemplateConteudo = conteudos, TemplateParticipacaoConteudo = participacoes });

            Assert.Equal(new[] { $"Linha 2 [OA-{s}]: conteúdo criado", $"Linha 3 [OB-{s}]: recusada - Título: campo obrigatório", "Total: 1 importada(s), 1 recusada(s)" }, LinhasDoZip(zip, "conteudos.txt").Skip(1));
            Assert.Equal(new[] { $"Linha 2 [ana{s}]: participação registrada em Guia {s} (versão 1)", $"Linha 3 [ana{s}]: recusada - Conteúdo não encontrado: OB-{s}", "Total: 1 importada(s), 1 recusada(s)" }, LinhasDoZip(zip, "participacoes.txt").Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                // Only the one accepted participation produced a record.
                Assert.Equal(1, conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM ConteudoAluno WHERE IdUsuario = @idAna", new { idAna }));
            }
        }

        [Fact]
        public void AsMoedasCreditamEDebitamAContaERecusamDebitoAlemDoSaldo()
        {
            var (s, idAna, idBruno) = DoisUsuarios();
            // The rows are: a credit; a debit with the registration form and no description; a
            // debit for a user with no balance; an unknown user; and a zero quantity.
            var planilha = Planilha(new object[] { "Login ou matrícula", "Quantidade", "Descrição" },
                new object[] { "ana" + s, 100, "Campanha" },
                new object[] { "MAna" + s, -30.5, null },
                new object[] { "bruno" + s, -10, "Resgate" },
                new object[] { "carla" + s, 10 },
                new object[] { "bruno" + s, 0 });

            var log = Linhas(Importar(Enumeradores.TipoDeOperacao.ImportacaoMoedas, new FiltrosImportacaoDTO { TemplateMoedas = planilha }));

            // The balance is tracked row by row: 100 − 30.5 gives 69.5. A debit on a balance of 0
            // is refused, and the balance is shown in the reason.
            Assert.Equal(new[] { $"Linha 2 [ana{s}]: crédito de 100, saldo 100", $"Linha 3 [MAna{s}]: débito de 30,5, saldo 69,5", $"Linha 4 [bruno{s}]: recusada - Saldo insuficiente (0)",
                $"Linha 5 [carla{s}]: recusada - Usuário não encontrado: carla{s}", $"Linha 6 [bruno{s}]: recusada - Quantidade: campo obrigatório, diferente de zero", "Total: 2 importada(s), 3 recusada(s)" }, log.Skip(1));
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                Assert.Equal(69.5m, conexao.ExecuteScalar<decimal>("SELECT Saldo FROM UsuarioSaldo WHERE IdUsuario = @idAna", new { idAna }));
                // A row without a description is stored with the default text shown. Debits are
                // stored as negative values.
                Assert.Equal(new[] { (100m, "Campanha"), (-30.5m, "Importação de moedas") }, conexao.Query<(decimal, string)>("SELECT m.Valor, m.Descricao FROM UsuarioContaMovimentacao m JOIN UsuarioConta c ON c.Id = m.IdUsuarioConta WHERE c.IdUsuario = @idAna ORDER BY m.Id", new { idAna }));
                // The refused debit and the refused zero-quantity row created no account for the
                // second user.
                Assert.Equal(0, conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM UsuarioConta WHERE IdUsuario = @idBruno", new { idBruno }));
            }
        }
    }
}
