/*
 * Checks the delegation report end to end. Each test seeds companies, users and delegation or
 * company-restriction rows on one connection, closes it, then calls RelatoriosDeUsuarios.Gerar
 * with a JSON filter and the logged-in user's id and reads cells from the returned sheet. A random
 * suffix on every seeded name and document keeps each run's rows apart from others in the same
 * database.
 */
using System;
using System.Linq;
using br.ixvanor.produto.core.enumerador;
using Dapper;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class RelatorioDelegacaoTests
    {
        [Fact]
        public void CadaDelegacaoDoLiderViraUmaLinhaComSeusModulos()
        {
            // The first eight hex characters of a fresh Guid give a suffix such as "3f9a0c1e" that
            // is appended to every name and document this test seeds.
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idEmpresa, idAdmin;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var idOutra = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Outra " + s, IdIdioma = 1 });
                var idRaiz = RelatoriosDeUsuarios.Inserir(conexao, "Departamento", new { Nome = "Raiz " + s });
                idAdmin = RelatoriosDeUsuarios.Usuario(conexao, "Admin " + s).id;
                var lider = RelatoriosDeUsuarios.Usuario(conexao, "Lia " + s, idEmpresa, documento: "L" + s);
                var temporario = RelatoriosDeUsuarios.Usuario(conexao, "Tito " + s, idOutra, documento: "T" + s);
                // Only this user is given the leader's position and a department, which is how her
                // row picks up the leader's columns and the department name.
                RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, lider.idPosicao, documento: "A" + s, idDepartamento: idRaiz);
                RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa, documento: "B" + s);
                // Two modules for the same leader and temporary pair must merge into one row with
                // an X under each module, not two rows.
                foreach (var modulo in new[] { 16, 32 })
                {
                    RelatoriosDeUsuarios.Inserir(conexao, "UsuariosLideres", new { IdUsuarioLider = lider.id, IdUsuarioLiderTemporario = temporario.id, ModuloSistema = modulo, InicioDelegacao = new DateTime(2024, 1, 10), FimDelegacao = new DateTime(2024, 2, 20) });
                }
            }

            // The filter names only the first company. The temporary leader's company is left out,
            // yet the temporary leader still appears in the delegation columns.
            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioDelegacao, "{\"IdUsuarioLogado\":" + idAdmin + ",\"IdsEmpresas\":[" + idEmpresa + "]}", idAdmin);

            Assert.Equal("Delegação de líderes", planilha.Cells["C1"].Value);
            Assert.Equal("NÍVEL 1", planilha.Cells["J4"].Value);
            // Row 5, columns 1 to 35: employee block, department, leader block, temporary leader
            // block, the two module marks and the period, with dates written day-month-year with
            // dashes.
            Assert.Equal(new object[] { "A" + s, "MAna" + s, "Ana " + s, "Empresa " + s, null, null, null, null, null, "Raiz " + s, "L" + s, "MLia" + s, "Lia " + s, "Empresa " + s, null, null, null, null,
                "T" + s, "MTito" + s, "Tito " + s, "Outra " + s, null, null, null, null, null, null, null, null, "X", "X", null, "10-01-2024", "20-02-2024" }, RelatoriosDeUsuarios.Linha(planilha, 5, 35));
            // The user with no leader and the leader then get plain rows of their own, and the
            // empty C8 shows there are no further rows.
            Assert.Equal(new object[] { "Bruno " + s, "Lia " + s, null }, new[] { "C6", "C7", "C8" }.Select(celula => planilha.Cells[celula].Value));
            Assert.Null(planilha.Cells["M6"].Value);
        }

        [Fact]
        public void QuemTemRestricaoDeEmpresaSoVeOsUsuariosDelas()
        {
            // A company restriction must override the company filter.
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idEmpresa, idOutra, idGestor;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s, IdIdioma = 1 });
                idOutra = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Outra " + s, IdIdioma = 1 });
                idGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s, idEmpresa).id;
                RelatoriosDeUsuarios.Usuario(conexao, "Caio " + s, idOutra);
                RelatoriosDeUsuarios.Inserir(conexao, "UsuarioRestricaoEmpresa", new { IdUsuario = idGestor, IdEmpresa = idEmpresa });
            }

            // An empty company list and a list naming both companies must give the same result.
            foreach (var empresas in new[] { "", idEmpresa + "," + idOutra })
            {
                var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioDelegacao, "{\"IdUsuarioLogado\":" + idGestor + ",\"IdsEmpresas\":[" + empresas + "]}", idGestor);

                // Only the manager is listed. The other company's user never appears, even when
                // that company is named in the filter.
                Assert.Equal(new object[] { "Gestor " + s, null }, new[] { "C5", "C6" }.Select(celula => planilha.Cells[celula].Value));
            }
        }
    }
}
