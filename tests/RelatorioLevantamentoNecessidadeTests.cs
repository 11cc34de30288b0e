/*
 * Checks the needs survey report end to end. The test writes two surveys: an approved one tied to
 * a plan, a course and a fully described user, and an unapproved one with no plan or course for an
 * inactive user. It then runs the report through the PAT helpers and reads the workbook back. Rows
 * are picked out by the random suffix, so data left by other runs does not change the count. Each
 * of the two rows is then compared column by column. The xUnit collection attribute keeps this
 * test from running at the same time as the other tests of that collection.
 */
using System;
using System.IO;
using System.Linq;
using br.ixvanor.produto.core.enumerador;
using Dapper;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class RelatorioLevantamentoNecessidadeTests
    {
        [Fact]
        public void CadaLevantamentoSaiComSeuPlanoCursoEColaborador()
        {
            // Eight hex characters of a new GUID tag every name this test writes, so its rows can
            // be told apart from others in the shared database.
            var sufixo = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idAprovado, idSemPlano, idPAT, idCurso, idUsuario;
            using (var conexao = RelatoriosDoPAT.Conexao())
            {
                idUsuario = RelatoriosDoPAT.Usuario(conexao, "Ana " + sufixo);
                // Inserts a row with only a Nome column into the given table and returns its id;
                // the suffix is appended, so "Acme" is stored as "Acme " plus the suffix, which is
                // what the assertions expect.
                Func<string, string, int> nomeado = (tabela, nome) => RelatoriosDoPAT.Inserir(conexao, "INSERT INTO " + tabela + " (Nome) VALUES (@nome)", new { nome = nome + " " + sufixo });
                var idUnidade = RelatoriosDoPAT.Inserir(conexao, "INSERT INTO Unidade (Nome, IdDiretoria) VALUES (@nome, @idDiretoria)", new { nome = "Fábrica " + sufixo, idDiretoria = nomeado("Diretoria", "Operações") });
                var idPosicao = RelatoriosDoPAT.Inserir(conexao, "INSERT INTO Posicao (IdEmpresa, IdCentroCusto, IdUnidade, IdCargo, IdNivelCargo) VALUES (@idEmpresa, @idCentroCusto, @idUnidade, @idCargo, @idNivelCargo)",
                    new { idEmpresa = nomeado("Empresa", "Acme"), idCentroCusto = nomeado("CentroCusto", "CC-01"), idUnidade, idCargo = nomeado("Cargo", "Técnica"), idNivelCargo = nomeado("NivelCargo", "Pleno") });
                var idOrgao = RelatoriosDoPAT.Inserir(conexao, "INSERT INTO OrgaoResponsavel (Codigo) VALUES (1)", null);
                conexao.Execute("INSERT INTO OrgaoResponsavelTraducao (IdOrgaoResponsavel, IdIdioma, Descricao) VALUES (@idOrgao, 1, @descricao)", new { idOrgao, descricao = "SESMT " + sufixo });
                // Fills in the fields the report reads for Ana; Sexo 1 is expected to come out as
                // "Feminino" and the admission date in day-month-year form with dashes.
                conexao.Execute("UPDATE Usuario SET Documento = @documento, Estado = 'SP', Cidade = 'Campinas', Sexo = 1, DataAdmissao = @admissao, IdPais = @idPais, IdOrgaoResponsavel = @idOrgao, IdPosicao = @idPosicao WHERE Id = @idUsuario",
                    new { documento = "D" + sufixo, admissao = new DateTime(2020, 3, 9), idPais = nomeado("Pais", "Brasil"), idOrgao, idPosicao, idUsuario });
                // Status 2 makes Bruno the user expected as "Inativo"; Ana keeps the default 1 and
                // is "Ativo".
                var idBruno = RelatoriosDoPAT.Usuario(conexao, "Bruno " + sufixo, 2);
                idCurso = RelatoriosDoPAT.Curso(conexao, "Segurança " + sufixo, "Online");
                idPAT = RelatoriosDoPAT.Plano(conexao, (2, "Plan " + sufixo), (1, "Plano " + sufixo));
                const string insert = "INSERT INTO LevantamentoNecessidade (Titulo, Aprovada, Justificativa, IdPAT, IdCurso, IdUsuario) VALUES (@titulo, @aprovada, @justificativa, @idPAT, @idCurso, @idUsuario)";
                idAprovado = RelatoriosDoPAT.Inserir(conexao, insert, new { titulo = "Levantamento A " + sufixo, aprovada = true, justificativa = "Norma exige", idPAT = (int?)idPAT, idCurso = (int?)idCurso, idUsuario });
                idSemPlano = RelatoriosDoPAT.Inserir(conexao, insert, new { titulo = "Levantamento B " + sufixo, aprovada = false, justificativa = (string)null, idPAT = (int?)null, idCurso = (int?)null, idUsuario = idBruno });
            }

            // No filter is set, and the suffix check below finds both surveys; Ana's id is passed
            // as the requesting user.
            var arquivo = RelatoriosDoPAT.Gerar(Enumeradores.TipoDeOperacao.RelatorioLevantamentoNecessidade, "{}", idUsuario, out var nome);

            Assert.EndsWith(".xlsx", nome);
            using (var pacote = new ExcelPackage(new MemoryStream(arquivo)))
            {
                var planilha = pacote.Workbook.Worksheets[1];
                Assert.Equal("Dados Relatorio Levantamento Necessidade", planilha.Cells["B1"].Value);
                Assert.StartsWith("Relatório emitido em ", (string)planilha.Cells["L1"].Value);
                // Reads 27 columns from row 5 to the last used row and keeps the rows whose second
                // column, the title, ends with the suffix; a blank title becomes an empty string,
                // so the check cannot throw.
                var linhas = Enumerable.Range(5, planilha.Dimension.End.Row - 4)
                    .Select(linha => Enumerable.Range(1, 27).Select(coluna => planilha.Cells[linha, coluna].Value).ToArray())
                    .Where(valores => ((string)valores[1] ?? "").EndsWith(sufixo)).ToList();
                Assert.Equal(2, linhas.Count);
                Assert.Equal(new object[] { idAprovado.ToString(), "Levantamento A " + sufixo, "True", "Norma exige", "True", idPAT.ToString(), "Plano " + sufixo, idCurso.ToString(), "Online", "Segurança " + sufixo, "D" + sufixo, "M" + sufixo, "Ana " + sufixo, "Ana" + sufixo + "@exemplo.com", "Ativo",
                    "Acme " + sufixo, "CC-01 " + sufixo, "Operações " + sufixo, "Fábrica " + sufixo, "Brasil " + sufixo, "SP", "Campinas", "Técnica " + sufixo, "Pleno " + sufixo, "Feminino", "09-03-2020", "SESMT " + sufixo },
                    linhas[0]);
                // The survey without plan or course leaves those columns null, and every column
                // after the user's status is empty, which the twelve trailing nulls stand for.
                Assert.Equal(new object[] { idSemPlano.ToString(), "Levantamento B " + sufixo, "False", null, "False", null, null, null, null, null, null, "M" + sufixo, "Bruno " + sufixo, "Bruno" + sufixo + "@exemplo.com", "Inativo" }.Concat(new object[12]),
                    linhas[1]);
            }
        }
    }
}
