/*
 * Three xUnit tests seed a shared database through the RelatoriosDeUsuarios helpers, ask for a
 * report through its Gerar helper and check cells of the returned sheet. Each test tags its rows
 * with an eight-character random suffix. It then finds its own rows by matching that suffix in one
 * column, because the database and the generated reports also hold rows from other tests and
 * earlier runs. Seeding happens inside a using block, so the connection is disposed before the
 * report is generated.
 */
using System;
using System.Linq;
using br.ixvanor.produto.core.enumerador;
using Dapper;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    /// <summary>
    /// The simplified online course, content history and technical training lists, run as the
    /// service runs them.
    /// </summary>
    [Collection("Programa")]
    public class RelatoriosDeCursosEConteudosTests
    {
        /// <summary>
        /// Seeds four enrollments of one user in one class. The one enrolled on 1 April lies after
        /// the DataFim of 31 March, so with Periodo set to Inscricao the report is expected to keep
        /// only the three March rows, newest enrollment first.
        /// </summary>
        [Fact]
        public void OSimplificadoListaAsParticipacoesAteADataComANotaSoDosConcluidos()
        {
            // The first eight hex digits of a GUID in "N" form (no hyphens) make the names, titles
            // and document unique to this run.
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var ana = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, documento: "D" + s);
                idUsuario = ana.id;
                var idOrgao = RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavel", new { Codigo = 7 });
                RelatoriosDeUsuarios.Inserir(conexao, "OrgaoResponsavelTraducao", new { IdOrgaoResponsavel = idOrgao, IdIdioma = 1, Descricao = "Auditoria " + s });
                // The user is linked to the organ afterwards, and its IdIdioma 1 description
                // "Auditoria" plus suffix is expected in column 10.
                conexao.Execute("UPDATE Usuario SET IdOrgaoResponsavel = @idOrgao WHERE Id = @id", new { idOrgao, ana.id });
                // The cost center is set on Ana's position rather than on her user, and the
                // expected row shows it in column 6.
                conexao.Execute("UPDATE Posicao SET IdCentroCusto = @idCentroCusto WHERE Id = @idPosicao", new { ana.idPosicao, idCentroCusto = RelatoriosDeUsuarios.Inserir(conexao, "CentroCusto", new { Nome = "CC " + s }) });
                var idCurso = RelatoriosDeUsuarios.Inserir(conexao, "CursoOnline", new { Titulo = "Excel " + s });
                var idTurma = RelatoriosDeUsuarios.Inserir(conexao, "TurmaOnline", new { IdCursoOnline = idCurso, Nome = "Turma " + s });
                // Each tuple is (Status, grade, enrollment date). The grade doubles as
                // NumeroRodada, so both carry the same number in each row.
                foreach (var (status, nota, inscricao) in new[] { (3, 9, new DateTime(2021, 3, 5)), (8, 7, new DateTime(2021, 3, 6)), (2, 5, new DateTime(2021, 3, 7)), (3, 6, new DateTime(2021, 4, 1)) })
                {
                    // DataDoRegistro, DataInscricao and DataDeInicio share one date, so both date
                    // columns of the 7 March row read 7/3/2021.
                    RelatoriosDeUsuarios.Inserir(conexao, "CursoOnlineUsuario", new { IdCursoOnline = idCurso, IdTurmaOnline = idTurma, IdUsuario = idUsuario, IdIdioma = 1, NumeroRodada = nota, DataDoRegistro = inscricao, DataInscricao = inscricao, DataDeInicio = inscricao, Status = status, Nota = nota });
                }
            }

            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioCursosOnlineSimplificado, "{\"DataFim\":\"2021-03-31T00:00:00\",\"Periodo\":\"Inscricao\"}", idUsuario);

            Assert.Equal("Participação em cursos on-line", planilha.Cells["B1"].Value);
            // Data rows start at row 6. Range(6, End.Row - 5) yields rows 6 through the last used
            // row; for example, End.Row 10 gives rows 6 to 10. Only rows whose column 1 holds this
            // run's name are kept.
            var linhas = Enumerable.Range(6, planilha.Dimension.End.Row - 5).Where(l => ("Ana " + s).Equals(planilha.Cells[l, 1].Value)).ToList();
            Assert.Equal(3, linhas.Count);
            // Status 2 is expected as "Em andamento" with an empty grade column 15. Dates appear
            // as day/month/year without leading zeros, and the columns the seed left unset are
            // null.
            Assert.Equal(new object[] { "Ana " + s, "ana" + s + "@exemplo.com", "D" + s, "MAna" + s, "Empresa " + s, "CC " + s, null, null, null, "Auditoria " + s, "Excel " + s, "Turma " + s, "5", "Em andamento", null, "7/3/2021", "7/3/2021", null, null },
                RelatoriosDeUsuarios.Linha(planilha, linhas[0], 19));
            // Status 8 reads "Concluído com pendências" and, like status 3, keeps its grade in
            // column 15.
            Assert.Equal(new object[] { "7", "Concluído com pendências", "7" }, new[] { 13, 14, 15 }.Select(c => planilha.Cells[linhas[1], c].Value));
            // The oldest row, status 3, shows "Concluído", its grade 9 and the 5 March date.
            Assert.Equal(new object[] { "9", "Concluído", "9", "5/3/2021" }, new[] { 13, 14, 15, 16 }.Select(c => planilha.Cells[linhas[2], c].Value));
        }

        /// <summary>
        /// Version 1 is completed on 10 May. Version 2 has one entry exactly at midnight on DataFim
        /// and another a day later. Only the first two are expected, so an entry dated on DataFim
        /// itself is included.
        /// </summary>
        [Fact]
        public void OHistoricoDeConteudosListaCadaParticipacaoPorVersaoAteADataFim()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario, idConteudo;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idUsuario = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s).id;
                // CargaHoraria 1.5 is expected in column 6 as the text "1,5", with a comma decimal
                // separator.
                idConteudo = RelatoriosDeUsuarios.Inserir(conexao, "Conteudo", new { Titulo = "Guia " + s, Origem = "Interno", CargaHoraria = 1.5m, Status = "Publicado" });
                var v1 = RelatoriosDeUsuarios.Inserir(conexao, "ConteudoVersao", new { IdConteudo = idConteudo, Versao = 1 });
                var v2 = RelatoriosDeUsuarios.Inserir(conexao, "ConteudoVersao", new { IdConteudo = idConteudo, Versao = 2 });
                RelatoriosDeUsuarios.Inserir(conexao, "ConteudoAluno", new { IdConteudoVersao = v1, IdUsuario = idUsuario, Situacao = "Concluído", Data = new DateTime(2022, 5, 10, 15, 0, 0) });
                RelatoriosDeUsuarios.Inserir(conexao, "ConteudoAluno", new { IdConteudoVersao = v2, IdUsuario = idUsuario, Situacao = "Em andamento", Data = new DateTime(2022, 6, 1) });
                RelatoriosDeUsuarios.Inserir(conexao, "ConteudoAluno", new { IdConteudoVersao = v2, IdUsuario = idUsuario, Situacao = "Depois", Data = new DateTime(2022, 6, 2) });
            }

            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.RelatorioConteudoCMS, "{\"DataFim\":\"2022-06-01T00:00:00\"}", idUsuario);

            Assert.Equal("Participação em conteúdos", planilha.Cells["B1"].Value);
            // Rows start at row 5 here and are matched on the content title in column 2.
            var linhas = Enumerable.Range(5, planilha.Dimension.End.Row - 4).Where(l => ("Guia " + s).Equals(planilha.Cells[l, 2].Value)).ToList();
            // The first row is the version 1 entry: the content id as text, version "1" in column
            // 7 and the situation "Concluído" in column 15.
            Assert.Equal(new object[] { idConteudo.ToString(), "Guia " + s, "Interno", null, null, "1,5", "1", null, null, "Publicado", null, "MAna" + s, "Ana " + s, "ana" + s + "@exemplo.com", "Concluído" },
                RelatoriosDeUsuarios.Linha(planilha, linhas[0], 15));
            // The second row is the version 2 entry dated on DataFim, still "Em andamento". The
            // "Depois" entry, dated after DataFim, is left out, which the count below checks.
            Assert.Equal(new object[] { "2", "Em andamento" }, new[] { 7, 15 }.Select(c => planilha.Cells[linhas[1], c].Value));
            Assert.Equal(2, linhas.Count);
        }

        /// <summary>
        /// Seeds two extracurricular courses of one user, then checks the header cells, hours shown
        /// both as h:mm and as a number, the registering user and date, and the identification and
        /// status columns further right.
        /// </summary>
        [Fact]
        public void OTreinamentoTecnicoListaOsCursosComAsHorasEADataNoCabecalho()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            int idUsuario;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                idUsuario = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, documento: "D" + s).id;
                // CargaHoraria 1.9999 is 119.994 minutes, which the expected row shows as "2:00"
                // and "2". Cost and currency are seeded but not checked.
                RelatoriosDeUsuarios.Inserir(conexao, "CursoExtracurricular", new { IdUsuario = idUsuario, Tipo = "Curso", Titulo = "NR-10 " + s, CargaHoraria = 1.9999m, IdUsuarioCadastro = idUsuario, DataCadastro = new DateTime(2023, 1, 2), SiglaMoeda = "BRL", Custo = 1234.5m, RealizadoEm = new DateTime(2023, 2, 3), Status = "Aprovado", Estrelas = 5 });
                // The second course has no registering user or date, and CargaHoraria 1.75 is 1 h
                // 45 min.
                RelatoriosDeUsuarios.Inserir(conexao, "CursoExtracurricular", new { IdUsuario = idUsuario, Tipo = "Workshop", Titulo = "Solda " + s, CargaHoraria = 1.75m, RealizadoEm = new DateTime(2023, 3, 4), Status = "Pendente" });
            }

            // This report takes only IdUsuarioLogado as parameter.
            var planilha = RelatoriosDeUsuarios.Gerar(Enumeradores.TipoDeOperacao.TreinamentoTecnico, "{\"IdUsuarioLogado\":" + idUsuario + "}", idUsuario);

            Assert.Equal("Treinamento", planilha.Cells["A3"].Value);
            Assert.StartsWith("Relatório emitido em", (string)planilha.Cells["N1"].Value);
            var linhas = Enumerable.Range(5, planilha.Dimension.End.Row - 4).Where(l => ("Ana " + s).Equals(planilha.Cells[l, 20].Value)).ToList();
            // Values pass through Convert.ToString with the invariant culture, so numeric cells
            // compare as "2" or "1.75" and null cells become empty strings. Columns 9 and 10 hold
            // the registering user's name and DataCadastro as dd/MM/yyyy.
            Assert.Equal(new[] { "Curso", "NR-10 " + s, "", "", "", "2:00", "2", "", "Ana " + s, "02/01/2023" }, RelatoriosDeUsuarios.Linha(planilha, linhas[0], 10).Select(v => Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
            // Columns 18 to 24 are expected to hold the document type, document, name, an empty
            // cell, "Usuario", the "MAna" value and the company.
            Assert.Equal(new object[] { "CPF", "D" + s, "Ana " + s, null, "Usuario", "MAna" + s, "Empresa " + s }, Enumerable.Range(18, 7).Select(c => planilha.Cells[linhas[0], c].Value));
            // Empty strings are mapped to null, so a blank column 31 compares equal whether it
            // holds empty text or nothing.
            Assert.Equal(new object[] { "Aprovado", null, "5" }, new[] { 30, 31, 32 }.Select(c => "".Equals(planilha.Cells[linhas[0], c].Value) ? null : planilha.Cells[linhas[0], c].Value));
            // 1.75 h gives "1:45" in column 6, while column 7 keeps 1.75 unrounded.
            Assert.Equal(new[] { "Solda " + s, "1:45", "1.75" }, new[] { 2, 6, 7 }.Select(c => Convert.ToString(planilha.Cells[linhas[1], c].Value, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
