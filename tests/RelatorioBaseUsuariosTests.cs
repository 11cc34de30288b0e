/*
 * Tests the user base spreadsheet report. RelatoriosDeUsuarios inserts rows with Dapper, runs the
 * report through the task factory, downloads the stored file from blob storage and reads the first
 * worksheet with EPPlus. Each test builds companies, departments, positions and users named with a
 * random suffix. It then passes JSON parameters (logged-in user, company filter, QR code flag,
 * target audiences) and checks fixed cells. Header cells sit in row 6 and data begins in row 7,
 * with one row per user in name order.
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
using ICSharpCode.SharpZipLib.Zip;
using OfficeOpenXml;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// Runs a report as the service does (the factory's ExecucaoDeRelatorios), opens the stored
    /// workbook, and inserts the companies, positions and users the user reports read.
    /// </summary>
    internal static class RelatoriosDeUsuarios
    {
        /// <summary>
        /// Every call opens a new connection from the "SQLServerConn" connection string, and
        /// callers dispose it with using.
        /// </summary>
        public static SqlConnection Conexao() => new SqlConnection(ConfigurationManager.ConnectionStrings["SQLServerConn"].ConnectionString);

        public static ExcelWorksheet Gerar(Enumeradores.TipoDeOperacao tipo, string parametros, int idUsuario) =>
            new ExcelPackage(new MemoryStream(GerarArquivo(tipo, parametros, idUsuario))).Workbook.Worksheets[1];

        public static byte[] GerarArquivo(Enumeradores.TipoDeOperacao tipo, string parametros, int idUsuario)
        {
            // Gerar returns only the stored file's name. The bytes are then fetched through the
            // download link that ServicoAzureBlob builds for that name.
            var execucao = new FabricaExecucaoDeTarefa(0).ObterInstancia(Enumeradores.TipoDaTarefa.RELATORIO);
            // IdIdioma is 1 here, the same language id as the OrgaoResponsavelTraducao row
            // inserted below, whose description appears in the report.
            var nomeDoArquivo = execucao.Gerar(new TarefasInformacaoDTO { TipoDaTarefa = Enumeradores.TipoDaTarefa.RELATORIO, TipoDeOperacao = tipo, Parametros = parametros, IdUsuario = idUsuario, IdIdioma = 1 });
            return new WebClient().DownloadData(new ServicoAzureBlob().ObtenhaLinkDeArquivoBlobAzure(nomeDoArquivo).UrlDownload);
        }

        public static int Inserir(SqlConnection conexao, string tabela, object valores)
        {
            // Column names come from the anonymous object's property names, and each becomes a
            // Dapper parameter of the same name. For example, new { Nome = "x" } produces INSERT
            // INTO t (Nome) VALUES (@Nome).
            var colunas = valores.GetType().GetProperties().Select(p => p.Name).ToList();
            conexao.Execute($"INSERT INTO {tabela} ({string.Join(", ", colunas)}) VALUES ({string.Join(", ", colunas.Select(c => "@" + c))})", valores);
            // Returns SCOPE_IDENTITY() as an int, which every caller uses as the new row's id.
            return conexao.ExecuteScalar<int>("SELECT SCOPE_IDENTITY()");
        }

        /// <summary>
        /// A user with the given position (a new one in the company, under the parent position,
        /// when idEmpresa is given); returns the user's id and position id.
        /// </summary>
        public static (int id, int idPosicao) Usuario(SqlConnection conexao, string nome, int? idEmpresa = null, int? idPosicaoPai = null, int status = 1, string documento = null, int? idDepartamento = null)
        {
            // Login and e-mail are the name without spaces in lower case, while Matricula keeps
            // the case. For example, "Ana 1a2b3c4d" gives login "ana1a2b3c4d" and Matricula
            // "MAna1a2b3c4d", as the assertions expect. TipoDocumento is set only when a document
            // is given.
            var id = Inserir(conexao, "Usuario", new { Nome = nome, Login = nome.Replace(" ", "").ToLower(), Email = nome.Replace(" ", "").ToLower() + "@exemplo.com", Matricula = "M" + nome.Replace(" ", ""), Status = status, Documento = documento, TipoDocumento = documento == null ? (int?)null : 1 });
            if (idEmpresa == null)
            {
                // Without a company, no Posicao row is created and the returned position id is 0.
                return (id, 0);
            }
            // The position points to the user, and the next statement points the user back to the
            // position. Both links are set before the id is returned.
            var idPosicao = Inserir(conexao, "Posicao", new { IdEmpresa = idEmpresa, IdPosicaoPai = idPosicaoPai, IdUsuario = id, IdDepartamento = idDepartamento });
            conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao WHERE Id = @id", new { idPosicao, id });
            return (id, idPosicao);
        }

        /// <summary>
        /// Reads columns 1 to colunas of one row and turns empty-string cells into null, so the
        /// expected arrays can use null for blank cells.
        /// </summary>
        public static object[] Linha(ExcelWorksheet planilha, int linha, int colunas) =>
            Enumerable.Range(1, colunas).Select(coluna => planilha.Cells[linha, coluna].Value).Select(valor => "".Equals(valor) ? null : valor).ToArray();
    }

    [Collection("Programa")]
    public class RelatorioBaseUsuariosTests
    {
        [Fact]
        public void ABaseTrazUmaLinhaPorUsuarioDaEmpresaComPosicaoLiderENiveis()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idEmpresa, idAdmin;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var idOutra = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Outra " + s });
                var idRaiz = RelatoriosDeUsuarios.Inserir(conexao, "Departamento", new { Nome = "Raiz " + s });
                var idVendas = RelatoriosDeUsuarios.Inserir(conexao, "Departamento", new { Nome = "Vendas " + s, IdDepartamentoPai = idRaiz });
                idAdmin = RelatoriosDeUsuarios.Usuario(conexao, "Admin " + s).id;
                // Lia belongs to the other company but is Ana's parent position. The report shows
                // Lia in Ana's leader columns, even though Lia gets no row of her own.
                var lider = RelatoriosDeUsuarios.Usuario(conexao, "Lia " + s, idOutra, documento: "L" + s);
                var ana = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, lider.idPosicao, 1, "D" + s, idVendas);
                // The assertions expect status 3 to show as "Bloqueado" and this user's default
                // profile as "Usuário".
                RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa, status: 3);
                // The assertion expects the code and the language-1 description joined as "12 -
                // Segurança " plus the suffix.
                var idOrgao = RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavel", new { Codigo = 12 });
                RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavelTraducao", new { IdOrgaoResponsavel = idOrgao, IdIdioma = 1, Descricao = "Segurança " + s });
                conexao.Execute("UPDATE Usuario SET Perfil = 2, Sexo = 1, DataAdmissao = '2020-03-10', IdOrgaoResponsavel = @idOrgao WHERE Id = @id", new { ana.id, idOrgao });
                conexao.Execute(@"UPDATE Posicao SET IdCargo = @idCargo, IdCentroCusto = @idCentroCusto, IdUnidade = @idUnidade, IdNivelCargo = @idNivel WHERE Id = @idPosicao",
                    new
                    {
                        ana.idPosicao, idCargo = RelatoriosDeUsuarios.Inserir(conexao, "Cargo", new { Nome = "Analista " + s }),
                        idCentroCusto = RelatoriosDeUsuarios.Inserir(conexao, "CentroCusto", new { Nome = "CC " + s }),
                        idUnidade = RelatoriosDeUsuarios.Inserir(conexao, "Unidade", new { Nome = "Unidade " + s }),
                        idNivel = RelatoriosDeUsuarios.Inserir(conexao, "NivelCargo", new { Nome = "Pleno " + s })
                    });
                var idGrupo = RelatoriosDeUsuarios.Inserir(conexao, "GrupoDeAcesso", new { Nome = "Gestores " + s });
                RelatoriosDeUsuarios.Inserir(conexao, "UsuarioGrupoDeAcesso", new { IdUsuario = ana.id, IdGrupoDeAcesso = idGrupo });
            }

            // Filtering by IdEmpresa limits the rows to Ana and Bruno. The admin, who has no
            // company, and Lia do not appear.
            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioBaseUsuarios, "{\"IdUsuarioLogado\":" + idAdmin + ",\"IdEmpresa\":" + idEmpresa + "}", idAdmin);

            Assert.Equal("Base de usuários", planilha.Cells["D1"].Value);
            // Columns 17 to 19 of header row 6 hold the two department levels and cost centre.
            // Raiz is the parent of Vendas, so Ana's row shows Raiz then Vendas.
            Assert.Equal(new object[] { "Nível 1", "Nível 2", "Centro de custo" }, RelatoriosDeUsuarios.Linha(planilha, 6, 19).Skip(16));
            Assert.Equal(new object[] { "D" + s, "CPF", "MAna" + s, "Ana " + s, "Ana " + s, null, null, null, null, "10/03/2020", null, "Feminino", "ana" + s, "ana" + s + "@exemplo.com", null, "Empresa " + s,
                "Raiz " + s, "Vendas " + s, "CC " + s, "Analista " + s, "Pleno " + s, "Unidade " + s, "12 - Segurança " + s, "Ativo", "Administrador", "Gestores " + s, "MLia" + s, "Lia " + s, "lia" + s + "@exemplo.com", "Não" },
                RelatoriosDeUsuarios.Linha(planilha, 7, 30));
            // Bruno has no document or position, so only matrícula and name are filled in his
            // first four columns.
            Assert.Equal(new object[] { null, null, "MBruno" + s, "Bruno " + s }, RelatoriosDeUsuarios.Linha(planilha, 8, 4));
            // Skip(23) of 29 cells leaves columns 24 to 29: status, profile, access group and the
            // three leader columns, which are empty for Bruno.
            Assert.Equal(new object[] { "Bloqueado", "Usuário", null, null, null, null }, RelatoriosDeUsuarios.Linha(planilha, 8, 29).Skip(23));
            // An empty D9 proves the company has exactly two rows.
            Assert.Null(planilha.Cells["D9"].Value);
        }

        [Fact]
        public void QuemTemRestricaoDeEmpresaSoVeOsUsuariosDelasEOQrCodeSoVemQuandoPedido()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idGestor;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var idOutra = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Outra " + s });
                idGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s, idEmpresa, documento: "G" + s).id;
                RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, documento: "A" + s);
                RelatoriosDeUsuarios.Usuario(conexao, "Caio " + s, idOutra, documento: "C" + s);
                // No IdEmpresa is passed in either run, so the company restriction alone must drop
                // Caio from the other company.
                RelatoriosDeUsuarios.Inserir(conexao, "UsuarioRestricaoEmpresa", new { IdUsuario = idGestor, IdEmpresa = idEmpresa });
            }

            // The same data is reported twice to compare output with QR codes off and on.
            foreach (var emitirQrCode in new[] { false, true })
            {
                var arquivo = RelatoriosDeUsuarios.GerarArquivo(Enumeradores.TipoDeOperacao.RelatorioBaseUsuarios, "{\"IdUsuarioLogado\":" + idGestor + ",\"EmitirQrCode\":" + emitirQrCode.ToString().ToLower() + "}", idGestor);
                var planilha = new ExcelPackage(new MemoryStream(arquivo)).Workbook.Worksheets[1];
                string desenhos;
                using (var zip = new ZipFile(new MemoryStream(arquivo)))
                {
                    // An xlsx file is a zip archive. Drawing names are read from the sheet's
                    // drawing part, where each QR code is named "qrCode " plus the user's
                    // document.
                    desenhos = new StreamReader(zip.GetInputStream(zip.GetEntry("xl/drawings/drawing1.xml"))).ReadToEnd();
                }

                Assert.Equal(new object[] { "Ana " + s, "Gestor " + s, null }, new[] { "D7", "D8", "D9" }.Select(celula => planilha.Cells[celula].Value));
                // The client logo is drawn in both runs, while each user's QR code appears only
                // when EmitirQrCode is true.
                Assert.Equal(new[] { emitirQrCode, emitirQrCode, true }, new[] { "qrCode A" + s, "qrCode G" + s, "logoCliente" }.Select(nome => desenhos.Contains("name=\"" + nome + "\"")));
                // With QR codes the data row is 150 high; without them it keeps the sheet's
                // default height.
                Assert.Equal(emitirQrCode ? 150 : planilha.DefaultRowHeight, planilha.Row(7).Height);
            }
        }

        [Fact]
        public void OPublicoAlvoTrazQuemNaoTemPosicaoNemDocumentoComQrCode()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A large random target-audience id keeps these history rows apart from rows left by
            // earlier runs.
            var idPublicoAlvo = new Random().Next(1000000, int.MaxValue);
            int idAdmin;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idAdmin = RelatoriosDeUsuarios.Usuario(conexao, "Admin " + s).id;
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                // Ana has no position and Bia has a position, and neither has a document. Both are
                // still expected in the result.
                foreach (var usuario in new[] { RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s), RelatoriosDeUsuarios.Usuario(conexao, "Bia " + s, idEmpresa) })
                {
                    RelatoriosDeUsuarios.Inserir(conexao, "UsuarioHistoricoPublicoAlvo", new { IdUsuario = usuario.id, IdPublicoAlvo = idPublicoAlvo, DataInicial = DateTime.Now });
                }
            }

            // The target-audience ids go in nested arrays, and both users are linked to this
            // single id.
            var arquivo = RelatoriosDeUsuarios.GerarArquivo(Enumeradores.TipoDeOperacao.RelatorioBaseUsuarios, "{\"IdUsuarioLogado\":" + idAdmin + ",\"EmitirQrCode\":true,\"PublicosAlvo\":[[[" + idPublicoAlvo + "]]]}", idAdmin);
            var planilha = new ExcelPackage(new MemoryStream(arquivo)).Workbook.Worksheets[1];

            Assert.Equal(new object[] { "Ana " + s, "Bia " + s, null }, new[] { "D7", "D8", "D9" }.Select(celula => planilha.Cells[celula].Value));
            // Both rows take the 150 height used for QR codes, even though neither user has a
            // document.
            Assert.Equal(new[] { 150d, 150d }, new[] { 7, 8 }.Select(linha => planilha.Row(linha).Height));
        }
    }
}
