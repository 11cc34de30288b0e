/*
 * Tests the analytic plan report end to end. Each test inserts a plan, an item, a course, users
 * and enrollments through RelatoriosDoPAT, all named with a random suffix. It then generates the
 * report as one of those users and decodes the CSV. Only the rows carrying its own suffix are
 * compared, so data left in the shared database by other runs does not affect the result.
 */
using System;
using System.Linq;
using System.Text;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.lms.aplicacao.Servicos;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so these reports are not generated
    /// at the same time as the other "Programa" tests.
    /// </summary>
    [Collection("Programa")]
    public class RelatorioAnaliticoTests
    {
        private static string[] Gerar(int idUsuario, out string nome)
        {
            var arquivo = RelatoriosDoPAT.Gerar(Enumeradores.TipoDeOperacao.RelatorioAnalitico, "{}", idUsuario, out nome);
            // GetString keeps a leading byte-order mark, so it is trimmed or the header would not
            // match. Splitting on CRLF with RemoveEmptyEntries also drops the empty piece after
            // the final line break.
            return new UTF8Encoding(true).GetString(arquivo).TrimStart('\uFEFF').Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void CadaInscricaoFeitaPeloPlanoViraUmaLinhaDoCsv()
        {
            // Eight hex characters of a new Guid make every name in this run unique, and the
            // assertions use them to pick out only this run's rows.
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idPAT, idItem, idCurso, idUsuario;
            using (var conexao = RelatoriosDoPAT.Conexao())
            {
                idUsuario = RelatoriosDoPAT.Usuario(conexao, "Ana " + sufixo);
                var idBruno = RelatoriosDoPAT.Usuario(conexao, "Bruno " + sufixo);
                // The course name contains the field separator, so the expected line has this
                // field in double quotes.
                idCurso = RelatoriosDoPAT.Curso(conexao, "Segurança; NR-10 " + sufixo, "Online");
                idPAT = RelatoriosDoPAT.Plano(conexao, (1, "Plano " + sufixo));
                idItem = RelatoriosDoPAT.Item(conexao, idPAT, idCurso, "Eletricistas " + sufixo);
                // Bruno is enrolled before Ana, yet the expected rows list Ana first. The expected
                // rows also pair status code 3 with "Concluido" and code 4 with "Reprovado".
                RelatoriosDoPAT.Inscricao(conexao, idItem, idBruno, 4);
                RelatoriosDoPAT.Inscricao(conexao, idItem, idUsuario, 3);
            }

            var linhas = Gerar(idUsuario, out var nome);

            Assert.EndsWith(".csv", nome);
            Assert.Equal("Id Plano;Plano;Id Item do Plano;Item do Plano;Id Curso;Curso;Tipo do Curso;Matrícula;Nome;Login;E-mail;Situação no Curso", linhas[0]);
            Assert.Equal(new[]
            {
                $"{idPAT};Plano {sufixo};{idItem};Eletricistas {sufixo};{idCurso};\"Segurança; NR-10 {sufixo}\";Online;M{sufixo};Ana {sufixo};Ana{sufixo};Ana{sufixo}@exemplo.com;Concluido",
                $"{idPAT};Plano {sufixo};{idItem};Eletricistas {sufixo};{idCurso};\"Segurança; NR-10 {sufixo}\";Online;M{sufixo};Bruno {sufixo};Bruno{sufixo};Bruno{sufixo}@exemplo.com;Reprovado"
            }, linhas.Where(linha => linha.Contains("Eletricistas " + sufixo)));
        }

        [Fact]
        public void UmRelatorioMaiorQueUmBlocoEGuardadoEmBlocosComoUmSoArquivo()
        {
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The title is half a block plus eight characters long, and each of the three rows
            // below repeats it. Together the rows pass one block, so the file must span more than
            // one.
            var tituloLongo = sufixo + new string('x', ServicoRelatorioAnalitico.TamanhoDoBloco / 2);
            int idUsuario;
            using (var conexao = RelatoriosDoPAT.Conexao())
            {
                idUsuario = RelatoriosDoPAT.Usuario(conexao, "Ana " + sufixo);
                var idBruno = RelatoriosDoPAT.Usuario(conexao, "Bruno " + sufixo);
                var idCarla = RelatoriosDoPAT.Usuario(conexao, "Carla " + sufixo);
                var idItem = RelatoriosDoPAT.Item(conexao, RelatoriosDoPAT.Plano(conexao, (1, "Plano " + sufixo)), RelatoriosDoPAT.Curso(conexao, "Curso " + sufixo, "Online"), tituloLongo);
                // Users are inserted as Carla, Ana, Bruno, but the assertion expects Ana, Bruno,
                // Carla. Each row must still arrive whole even when it crosses a block boundary.
                foreach (var id in new[] { idCarla, idUsuario, idBruno })
                {
                    RelatoriosDoPAT.Inscricao(conexao, idItem, id, 1);
                }
            }

            var linhas = Gerar(idUsuario, out _);

            Assert.StartsWith("Id Plano;", linhas[0]);
            // Field 8 (zero-based) is Nome, and its first word is taken. Matching ";" + title +
            // ";" selects only whole item-title fields; the course name has no semicolon, so the
            // columns do not shift.
            Assert.Equal(new[] { "Ana", "Bruno", "Carla" }, linhas.Where(linha => linha.Contains(";" + tituloLongo + ";")).Select(linha => linha.Split(';')[8].Split(' ')[0]));
        }
    }
}
