/*
 * Generates a user's portfolio PDF and checks the strings it draws. One helper seeds a user with a
 * curriculum, courses, a trail, content accesses and extracurricular courses. The tests look for
 * exact strings, or for runs of neighbouring strings joined with spaces, because table cells may
 * be split over several text operations. A theory flips an appSettings value inside the running
 * process around a single generation and puts it back afterwards. The xUnit collection keeps these
 * tests from running in parallel with others of the same collection.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using br.ixvanor.produto.core.enumerador;
using iTextSharp.text.pdf;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The portfolio PDF of a user, run as the service runs it; the PDF's text is read from its
    /// pages' text operators.
    /// </summary>
    [Collection("Programa")]
    public class RelatorioPortfolioPdfTests
    {
        /// <summary>
        /// Passed as FotoUsuario in the parameters of the tests that supply a photo.
        /// </summary>
        private const string FotoPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

        /// <summary>
        /// Builds the report's JSON parameters by string concatenation; with foto null the
        /// FotoUsuario key is left out, so Parametros(7, null) gives {"IdUsuario":7,"IdIdioma":1}.
        /// </summary>
        private static string Parametros(int idUsuario, string foto = FotoPng) =>
            "{\"IdUsuario\":" + idUsuario + ",\"IdIdioma\":1" + (foto == null ? "" : ",\"FotoUsuario\":\"" + foto + "\"") + "}";

        /// <summary>
        /// Returns the strings drawn by the Tj and TJ operators on every page, in order and one
        /// entry per operator, so text the PDF writer breaks into pieces arrives as several
        /// entries.
        /// </summary>
        private static List<string> Textos(byte[] pdf)
        {
            var textos = new List<string>();
            var leitor = new PdfReader(pdf);
            for (var pagina = 1; pagina <= leitor.NumberOfPages; pagina++)
            {
                // PdfReader numbers pages from 1, and the parser reads the raw content stream of
                // one page.
                var analisador = new PdfContentParser(new PrTokeniser(leitor.GetPageContent(pagina)));
                var operandos = new List<PdfObject>();
                // Each Parse call refills operandos with the operands of the next operation
                // followed by its operator; an empty list marks the end of the stream.
                while (analisador.Parse(operandos).Count > 0)
                {
                    var operador = operandos.Last().ToString();
                    // Tj shows a single string, while TJ shows an array that mixes strings with
                    // spacing numbers, of which only the strings are kept and joined with no
                    // separator. Every other operator, such as positioning, is skipped.
                    if (operador == "Tj")
                        textos.Add(((PdfString)operandos[0]).ToUnicodeString());
                    else if (operador == "TJ")
                        textos.Add(string.Concat(((PdfArray)operandos[0]).ArrayList.OfType<PdfString>().Select(s => s.ToUnicodeString())));
                }
            }

            return textos;
        }

        /// <summary>
        /// A user in a position, with a curriculum (two internal positions, one current), an online
        /// course completed, an in-person class missed, a trail with a content of 1.5 h done, a content
        /// accessed twice and two extracurricular courses.
        /// </summary>
        private static int UsuarioComPortfolio(SqlConnection conexao, string s)
        {
            // Cargo, unit and department hang from one position, and the user points at that
            // position; these are the internal data the portfolio is expected to list.
            var idCargo = RelatoriosDeUsuarios.Inserir(conexao, "Cargo", new { Nome = "Analista " + s });
            var idUnidade = RelatoriosDeUsuarios.Inserir(conexao, "Unidade", new { Nome = "Unidade " + s });
            var idDepartamento = RelatoriosDeUsuarios.Inserir(conexao, "Departamento", new { Nome = "Depto " + s });
            var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdCargo = idCargo, IdUnidade = idUnidade, IdDepartamento = idDepartamento });
            var idUsuario = RelatoriosDeUsuarios.Inserir(conexao, "Usuario", new { Nome = "Ana " + s, Login = "ana" + s, Matricula = "M" + s, Status = 1, IdPosicao = idPosicao, DataNascimento = new DateTime(1990, 4, 21), DataAdmissao = new DateTime(2015, 2, 1) });

            // The curriculum's change date is what the "Última Alteração" line is expected to
            // show.
            var idCurriculo = RelatoriosDeUsuarios.Inserir(conexao, "Curriculo", new { IdUsuario = idUsuario, DataAlteracao = new DateTime(2024, 1, 15) });
            var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "PortifolioHistoricoProfissionalEmpresa", new { IdCurriculo = idCurriculo, Nome = "Empresa " + s });
            // A closed internal position, expected as the period line with both its start and end
            // dates.
            RelatoriosDeUsuarios.Inserir(conexao, "PortifolioHistoricoProfissionalCargo", new { IdPortifolioHistoricoProfissionalEmpresa = idEmpresa, Cargo = "Estagiaria " + s, Gestor = "Bruno " + s, DataInicio = new DateTime(2015, 2, 1), DataFim = new DateTime(2017, 6, 30) });
            // No DataFim: this is the current position, whose manager is expected on the Gestor
            // line and which shows as "Atual" when the internal history is enabled.
            RelatoriosDeUsuarios.Inserir(conexao, "PortifolioHistoricoProfissionalCargo", new { IdPortifolioHistoricoProfissionalEmpresa = idEmpresa, Cargo = "Analista " + s, Gestor = "Carla " + s, DataInicio = new DateTime(2017, 7, 1) });

            var idCurso = RelatoriosDeUsuarios.Inserir(conexao, "CursoOnline", new { Titulo = "Excel " + s, CargaHoraria = 8m });
            // Status 3 with a completion date is expected to appear as "Concluído" on the online
            // course row.
            RelatoriosDeUsuarios.Inserir(conexao, "CursoOnlineUsuario", new { IdCursoOnline = idCurso, IdUsuario = idUsuario, IdIdioma = 1, DataDoRegistro = new DateTime(2023, 3, 1), Status = 3, DataDeConclusao = new DateTime(2023, 3, 10) });
            var idPresencial = RelatoriosDeUsuarios.Inserir(conexao, "CursoPresencial", new { Titulo = "Oratoria " + s });
            var idTurma = RelatoriosDeUsuarios.Inserir(conexao, "TurmaPresencial", new { IdCursoPresencial = idPresencial, Nome = "T1", DataFim = new DateTime(2023, 5, 20), CargaHoraria = 4m });
            // Presente false is expected to appear as "Faltou", together with the class's end date
            // and hours.
            RelatoriosDeUsuarios.Inserir(conexao, "MatriculaCursoPresencial", new { IdTurmaPresencial = idTurma, IdUsuario = idUsuario, Presente = false });

            var idTrilha = RelatoriosDeUsuarios.Inserir(conexao, "Trilha", new { Mandatoria = true });
            RelatoriosDeUsuarios.Inserir(conexao, "TrilhaTraducao", new { IdTrilha = idTrilha, IdIdioma = 1, Titulo = "Lideranca " + s });
            RelatoriosDeUsuarios.Inserir(conexao, "TrilhaUsuario", new { IdTrilha = idTrilha, IdUsuario = idUsuario, Progresso = 50m });
            var idTrilhaConteudo = RelatoriosDeUsuarios.Inserir(conexao, "TrilhaConteudo", new { IdTrilha = idTrilha, Tipo = "Conteudo", Titulo = "Feedback " + s, CargaHoraria = 1.5m });
            RelatoriosDeUsuarios.Inserir(conexao, "TrilhaConteudoUsuario", new { IdTrilhaConteudo = idTrilhaConteudo, IdUsuario = idUsuario, Status = "Concluido" });

            var idConteudo = RelatoriosDeUsuarios.Inserir(conexao, "Conteudo", new { Titulo = "Guia " + s, Tipo = "Artigo" });
            var idVersao = RelatoriosDeUsuarios.Inserir(conexao, "ConteudoVersao", new { IdConteudo = idConteudo, Versao = 1 });
            // Two access rows for the same content version; the content table is expected to count
            // them as 2 accesses and show "Concluído".
            RelatoriosDeUsuarios.Inserir(conexao, "ConteudoAluno", new { IdConteudoVersao = idVersao, IdUsuario = idUsuario, Situacao = "Em andamento", Data = new DateTime(2023, 1, 1) });
            RelatoriosDeUsuarios.Inserir(conexao, "ConteudoAluno", new { IdConteudoVersao = idVersao, IdUsuario = idUsuario, Situacao = "Concluído", Data = new DateTime(2023, 1, 2) });

            RelatoriosDeUsuarios.Inserir(conexao, "CursoExtracurricular", new { IdUsuario = idUsuario, Titulo = "NR-10 " + s, CargaHoraria = 16m, Status = "Aprovado", RealizadoEm = new DateTime(2022, 8, 9) });
            RelatoriosDeUsuarios.Inserir(conexao, "CursoExtracurricular", new { IdUsuario = idUsuario, Titulo = "Solda " + s, CargaHoraria = 2m, Status = "Em andamento", RealizadoEm = new DateTime(2022, 9, 1) });
            return idUsuario;
        }

        [Fact]
        public void OPortfolioTrazOsDadosOsCursosAsTrilhasEOsConteudosDoUsuario()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idUsuario = UsuarioComPortfolio(conexao, s);
            }

            // The requesting user and the portfolio owner are the same user here.
            var textos = Textos(RelatoriosDeUsuarios.GerarArquivo(Enumeradores.TipoDeOperacao.RelatorioPortfolioPdf, Parametros(idUsuario), idUsuario));
            // Joined with spaces, so one substring match can check several neighbouring strings,
            // such as a whole table row.
            var texto = string.Join(" ", textos);

            Assert.Contains("Ana " + s, textos);
            // Only the day and month of the birth date are shown.
            Assert.Contains("Aniversário: 21/04", textos);
            Assert.Contains("Última Alteração: 15/01/2024", textos);
            foreach (var valor in new[] { "Analista " + s, "Unidade " + s, "M" + s, "Depto " + s, "01/02/2015" })
                Assert.Contains(valor, textos);
            Assert.Contains("Periodo: de 01/02/2015 Até 30/06/2017", textos);
            Assert.Contains("Gestor: Carla " + s, textos);
            Assert.Contains("Empresa: Empresa " + s, textos);

            // Each table row follows its header (a narrow cell wraps its text): title, kind, hours,
            // status, completion; the legends give each status's count.
            Assert.Contains("NR-10 " + s + " 16 Aprovado 09/08/2022 Solda " + s + " 2 Em andamento 01/09/2022", texto);
            // Legend counts for extracurricular courses: one Aprovado and one Em andamento from
            // the two seeded rows, with none absent or failed.
            Assert.Contains("0 - Ausente 1 - Em Andamento 1 - Aprovado 0 - Reprovado", texto);
            Assert.Contains("Excel " + s + " Curso online 8 Concluído 10/03/2023", texto);
            // A regex, because the narrow type cell may wrap "presencial" into two text
            // operations, which the join separates with a space.
            Assert.Matches("Oratoria " + s + " Curso presenci ?al 4 Faltou 20/05/2023", texto);
            Assert.Contains("0 - A Iniciar 0 - Em Andamento 1 - Concluído 0 - Reprovado 0 - Reprovado por prazo 1 - Faltou", texto);
            // The trail's Progresso of 50 is counted once under Em Andamento, and Mandatoria true
            // gives the "Trilha obrigatória" label.
            Assert.Contains("0 - A Iniciar 1 - Em Andamento 0 - Concluído Trilha obrigatória Status: Em andamento Título: Lideranca " + s, texto);
            Assert.Contains("Feedback " + s + " Conteúdo 1,5 Concluído", texto);
            Assert.Contains("0 - A Iniciar 1 - Concluído Título Tipo Quantidade de Acessos Status Guia " + s + " Artigo 2 Concluído", texto);
        }

        [Fact]
        public void UmUsuarioSemFotoNemHistoricoTemOPortfolioSoComSeusDados()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idUsuario = RelatoriosDeUsuarios.Inserir(conexao, "Usuario", new { Nome = "Bia " + s, Login = "bia" + s, Status = 1 });
            }

            // No FotoUsuario key is sent for this user.
            var textos = Textos(RelatoriosDeUsuarios.GerarArquivo(Enumeradores.TipoDeOperacao.RelatorioPortfolioPdf, Parametros(idUsuario, null), idUsuario));

            Assert.Contains("Bia " + s, textos);
            Assert.DoesNotContain("HISTÓRICO DADOS INTERNOS", textos);
            // The section titles still appear, once each and in this order, even with nothing in
            // them.
            Assert.Equal(new[] { "CURSOS EXTRACURRICULARES", "CURSOS", "TRILHAS", "CONTEUDOS" }, textos.Where(t => t.StartsWith("CURSOS") || t == "TRILHAS" || t == "CONTEUDOS"));
            // No table header is drawn, so every section is empty.
            Assert.DoesNotContain("Título", textos);
        }

        [Theory]
        [InlineData("true")]
        [InlineData("false")]
        public void OHistoricoProfissionalInternoSoSaiQuandoAConfiguracaoPede(string exibir)
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idUsuario = UsuarioComPortfolio(conexao, s);
            }

            // Kept so the finally block can put back what the process held before.
            var anterior = ConfigurationManager.AppSettings["ExibirHistoricoProfissionalInternoNoPortofolio"];
            List<string> textos;
            try
            {
                // Only this generation runs with the changed value; the finally block restores the
                // old one even when generation throws.
                MudeConfiguracao(exibir);
                textos = Textos(RelatoriosDeUsuarios.GerarArquivo(Enumeradores.TipoDeOperacao.RelatorioPortfolioPdf, Parametros(idUsuario), idUsuario));
            }
            finally
            {
                MudeConfiguracao(anterior);
            }

            // The internal history heading and the current position marked "Atual" appear only
            // when the setting is "true"; the internal data heading appears either way.
            Assert.Equal(exibir == "true", textos.Contains("HISTÓRICO DADOS INTERNOS"));
            Assert.Equal(exibir == "true", textos.Contains("Cargo: Analista " + s + " Atual"));
            Assert.Contains("DADOS INTERNOS", textos);
        }

        /// <summary>
        /// Changes the setting in this process only: Mono builds AppSettings at each read from the
        /// configuration its configuration system loaded at start (field cfg).
        /// </summary>
        private static void MudeConfiguracao(string valor)
        {
            // Reads ConfigurationManager's private static configSystem field by reflection, then
            // that object's private cfg field, which holds the loaded Configuration.
            var sistema = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var configuracao = (Configuration)sistema.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sistema);
            // The key must already be in the appSettings section, because the indexer gives null
            // for an unknown key.
            configuracao.AppSettings.Settings["ExibirHistoricoProfissionalInternoNoPortofolio"].Value = valor;
        }
    }
}
