/*
 * Checks the coupon redemption report as seen by a manager restricted to one company. Only
 * redemptions of users in that company appear, one row each, and additional user attributes are
 * added as extra columns at the end. A shared setup writes the data. One test reads all statuses
 * with attributes present, and the other filters by status with no attributes.
 */
using System;
using System.Linq;
using br.ixvanor.produto.core.enumerador;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class RelatorioResgateCuponsTests
    {
        /// <summary>
        /// A manager restricted to a new company with Ana and Bruno in it, a redemption for each
        /// (and for Caio, of another company, and one in English for Ana); returns the manager's id.
        /// </summary>
        private static int Resgates(string s, bool comAtributos)
        {
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                // The manager belongs to the new company and is restricted to it, which limits the
                // rows to that company's users.
                var idGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s, idEmpresa).id;
                RelatoriosDeUsuarios.Inserir(conexao, "UsuarioRestricaoEmpresa", new { IdUsuario = idGestor, IdEmpresa = idEmpresa });
                var ana = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa).id;
                var bruno = RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa).id;
                var caio = RelatoriosDeUsuarios.Usuario(conexao, "Caio " + s, RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Outra " + s })).id;
                // Ana, Bruno and Caio each get a redemption in language 1, and Ana gets another in
                // language 2; only Ana's and Bruno's language 1 rows are expected in the report.
                foreach (var (idUsuario, nome, idIdioma, status) in new[] { (ana, "Ana", 1, 1), (bruno, "Bruno", 1, 2), (caio, "Caio", 1, 1), (ana, "Ana", 2, 1) })
                {
                    // Every redemption has the same purchase time and prize; the document and
                    // coupon code embed the name, so each row can be recognized.
                    RelatoriosDeUsuarios.Inserir(conexao, "PremioRelatorio", new { IdUsuario = idUsuario, IdIdioma = idIdioma, Status = status, DataCompra = new DateTime(2024, 5, 6, 14, 30, 0), Documento = "D" + nome, Nome = nome + " " + s, Premio = "Caneca", CodigoCupom = "C" + nome + s, AutorizacaoSMS = true });
                }
                // Two attributes for Ana only, so Bruno's attribute cells stay empty.
                if (comAtributos)
                {
                    RelatoriosDeUsuarios.Inserir(conexao, "UsuarioAtributoAdicional", new { IdUsuario = ana, NomeCampo = "Clio", Valor = "Clio " + s });
                    RelatoriosDeUsuarios.Inserir(conexao, "UsuarioAtributoAdicional", new { IdUsuario = ana, NomeCampo = "marca", Valor = "Marca " + s });
                }
                return idGestor;
            }
        }

        [Fact]
        public void CadaResgateDosUsuariosVisiveisViraUmaLinhaComSeusAtributos()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            var idGestor = Resgates(s, true);

            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.ResgateCupons, "{\"IdUsuarioLogado\":" + idGestor + "}", idGestor);

            Assert.Equal("Resgate de Cupons", planilha.Cells["D1"].Value);
            Assert.Equal("Clio", planilha.Cells["AJ4"].Value);
            // Rows 5 and 6 are sorted by the name column, so the check does not rely on the
            // report's row order.
            var linhas = new[] { 5, 6 }.Select(linha => RelatoriosDeUsuarios.Linha(planilha, linha, 50)).OrderBy(linha => linha[2]).ToList();
            // The purchase date appears as a short date of the current culture, without the time.
            Assert.Equal(new object[] { "DAna", null, "Ana " + s, "Não preenchido", "Não preenchido", "Não preenchido", "Não preenchido", "Não preenchido", "Não preenchido", "Caneca", "CAna" + s, null, new DateTime(2024, 5, 6).ToShortDateString() },
                linhas[0].Take(13));
            Assert.Equal(new object[] { "1", "True", "False" }, new[] { linhas[0][15], linhas[0][26], linhas[0][27] });
            // Zero-based indexes 35 and 48: the two attribute values land in separate columns, and
            // nothing follows them.
            Assert.Equal(new object[] { "Clio " + s, "Marca " + s, null }, new[] { linhas[0][35], linhas[0][48], linhas[0][49] });
            Assert.Equal(new object[] { "Bruno " + s, "2", null, null }, new[] { linhas[1][2], linhas[1][15], linhas[1][35], linhas[1][48] });
            // Caio's redemption and Ana's second-language one leave no third row.
            Assert.Null(planilha.Cells["C7"].Value);
        }

        [Fact]
        public void SemAtributosAdicionaisAsColunasDelesSaem()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            var idGestor = Resgates(s, false);

            // Status 2 keeps only Bruno's redemption.
            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.ResgateCupons, "{\"IdUsuarioLogado\":" + idGestor + ",\"Status\":2}", idGestor);

            Assert.Equal(new object[] { "Data de entrega", null }, new[] { "AI4", "AJ4" }.Select(celula => planilha.Cells[celula].Value));
            Assert.Equal(new object[] { "Bruno " + s, null }, new[] { "C5", "C6" }.Select(celula => planilha.Cells[celula].Value));
            // Without attributes, the sheet ends at column 35, AI, the delivery date column.
            Assert.Equal(35, planilha.Dimension.End.Column);
        }
    }
}
