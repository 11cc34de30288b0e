/*
 * Checks the workbook for the classroom-course approval flow. Each test seeds a course and class
 * row, requests, and one approver row per level, then generates the report through
 * RelatorioCursoPresencialTests.Gerar and reads the "FluxoAprovação" sheet. Requests flagged
 * EhCancelamento go to the "FluxoCancelamento" sheet instead. The course id is random and the
 * class id is the course id plus one, so the seeded course is unlikely to meet rows from other
 * tests.
 */
using System;
using System.Linq;
using br.ixvanor.produto.core.enumerador;
using Dapper;
using Xunit;

namespace br.ixvanor.produto.geradorderelatorios.Tests
{
    [Collection("Programa")]
    public class RelatorioFluxoDeAprovacaoPresencialTests
    {
        /// <summary>
        /// Ana's enrolment went through two approval levels and a final approver; Bruno asked to
        /// leave the class, with one level. The manager's position has no company.
        /// </summary>
        [Fact]
        public void CadaSolicitacaoViraUmaLinhaComSeusNiveisDeAprovacao()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            // The exclusive upper bound keeps the largest course id at 1999999999, so adding one
            // for the class still fits in an int. For example, 1500000 gives class 1500001.
            var idCurso = new Random().Next(1000000, 2000000000);
            var idTurma = idCurso + 1;
            int idGestor;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s).id;
                var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdUsuario = idGestor });
                // The user already exists when the position is created, so the link back is
                // written afterwards.
                conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao WHERE Id = @idGestor", new { idPosicao, idGestor });
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var ana = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, documento: "A" + s).id;
                var bruno = RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa, documento: "B" + s).id;
                var aprovadores = new[] { "Primeiro", "Segundo", "Final" };
                // Each approver's document is the first letter of the label plus the suffix, so
                // the first approver's document is "P" plus the suffix, as checked in AO5.
                var ids = Array.ConvertAll(aprovadores, nome => RelatoriosDeUsuarios.Usuario(conexao, nome + " " + s, idEmpresa, documento: nome.Substring(0, 1) + s).id);
                // The HTML content and the decimal workload are stored raw. The report must show
                // the content as plain text ("Normas") and 8 as "08:00".
                RelatoriosDeUsuarios.Inserir(conexao, "RelatorioCursoPresencialCursos", new
                {
                    IdCurso = idCurso, IdTurma = idTurma, TituloDoCurso = "Curso " + s, TituloDaAula = "Aula " + s, TituloDaTurma = "Turma " + s, CargaHorariaDoCurso = 8m,
                    DataDoRegistro = new DateTime(2024, 3, 1), DataInicioDaTurma = new DateTime(2024, 3, 10), DataFimDaTurma = new DateTime(2024, 3, 11),
                    ConteudoDoCurso = "<p>Normas</p>", Fornecedor = "Forn " + s, LocalDaTurma = "Sala 1"
                });
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTurma", new { IdTurmaPresencial = idTurma, IdDespesa = 1, Valor = 300m, SiglaMoeda = "BRL" });
                var inscricao = RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencial", new { IdTurma = idTurma, IdUsuario = ana, Status = "Aprovada", StatusAtualDaInscricao = "Inscrito", DataDeSolicitacao = new DateTime(2024, 2, 1), DataDeAprovacaoOuCancelamento = new DateTime(2024, 2, 5) });
                var cancelamento = RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencial", new { IdTurma = idTurma, IdUsuario = bruno, EhCancelamento = true, Status = "Pendente", Justificativa = "Viagem", DataDeSolicitacao = new DateTime(2024, 2, 6) });
                // Level 0 marks the final approver, and levels 1 and 2 are the regular chain. The
                // enrolment therefore has three approver rows but reports "2" as its level count.
                foreach (var (idSolicitacao, nivel, idAprovador, status) in new[] { (inscricao, 1, ids[0], "Aprovado"), (inscricao, 2, ids[1], "Aprovado"), (inscricao, 0, ids[2], "Aprovado"), (cancelamento, 1, ids[0], "Pendente") })
                {
                    // The approval day of the month is 2 plus the level, so levels 0, 1 and 2 fall
                    // on days 2, 3 and 4.
                    RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencialAprovador", new { IdSolicitacao = idSolicitacao, Nivel = nivel, IdUsuario = idAprovador, Status = status, Data = new DateTime(2024, 2, 2 + nivel) });
                }
            }

            var pasta = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.FluxoDeAprovacaoPresencial, "{\"IdUsuarioLogado\":" + idGestor + ",\"Cursos\":[" + idCurso + "]}", idGestor);

            var aprovacao = pasta.Worksheets["FluxoAprovação"];
            // Course columns 1 to 16 on row 5. The currency column comes from the class expense.
            Assert.Equal(new[] { idCurso.ToString(), "Curso " + s, "Presencial", "Normas", null, null, "Forn " + s, null, "08:00", "Aula " + s, "Turma " + s, "Sala 1", null, "10/03/2024", "11/03/2024", "BRL" },
                RelatorioCursoPresencialTests.Linha(aprovacao, 5, 16));
            // Each level uses seven columns starting at AO, so the level 2 name sits in AW. With
            // two levels, the final approver's name header lands in BD.
            Assert.Equal(new object[] { "Departamento", "Ana " + s, "Aprovada", "2", "Documento Nível 1", "P" + s, "Primeiro " + s, "Segundo " + s, "Nome aprovador final", "Final " + s, "Inscrito", null },
                new[] { "Z4", "U5", "AJ5", "AN5", "AO4", "AO5", "AP5", "AW5", "BD4", "BD5", "BJ5", "A6" }.Select(celula => aprovacao.Cells[celula].Value));
            var cancelamentos = pasta.Worksheets["FluxoCancelamento"];
            // The justification column shifts the cancellation sheet one column right. The request
            // has only level 1, so the final approver's name in AX5 stays empty.
            Assert.Equal(new object[] { "Bruno " + s, "Pendente", "Viagem", "1", "Primeiro " + s, "Pendente", "Nome aprovador final", null, null },
                new[] { "U5", "AJ5", "AK5", "AO5", "AQ5", "AT5", "AX4", "AX5", "A6" }.Select(celula => cancelamentos.Cells[celula].Value));
        }

        /// <summary>
        /// Bruno's enrolment passed three levels, Ana's was refused at the second, Caio's came
        /// before the period asked for: three level groups, blanks where a request has fewer.
        /// </summary>
        [Fact]
        public void ONivelMaisAltoDitaAsColunasEOPeriodoFiltraAsSolicitacoes()
        {
            var s = Guid.NewGuid().ToString("N").Substring(0, 8);
            var idCurso = new Random().Next(1000000, 2000000000);
            var idTurma = idCurso + 1;
            int idGestor;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                idGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s, idEmpresa).id;
                // Only the fields the assertions depend on are set on this course row.
                RelatoriosDeUsuarios.Inserir(conexao, "RelatorioCursoPresencialCursos", new { IdCurso = idCurso, IdTurma = idTurma, TituloDoCurso = "Curso " + s, DataDoRegistro = new DateTime(2024, 3, 1) });
                var idAprovador = RelatoriosDeUsuarios.Usuario(conexao, "Aprovador " + s, idEmpresa).id;
                // The three requests have two, three and one levels. The last one is dated a year
                // earlier and falls before the requested period.
                foreach (var (nome, ano, status, niveis) in new[] { ("Ana", 2024, "Reprovada", new[] { "Aprovado", "Reprovado" }), ("Bruno", 2024, "Aprovada", new[] { "Aprovado", "Aprovado", "Aprovado" }), ("Caio", 2023, "Aprovada", new[] { "Aprovado" }) })
                {
                    var idUsuario = RelatoriosDeUsuarios.Usuario(conexao, nome + " " + s, idEmpresa).id;
                    var idSolicitacao = RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencial", new { IdTurma = idTurma, IdUsuario = idUsuario, Status = status, DataDeSolicitacao = new DateTime(ano, 2, 1) });
                    for (var nivel = 1; nivel <= niveis.Length; nivel++)
                    {
                        RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencialAprovador", new { IdSolicitacao = idSolicitacao, Nivel = nivel, IdUsuario = idAprovador, Status = niveis[nivel - 1], Data = new DateTime(ano, 2, 1 + nivel) });
                    }
                }
            }

            // The DataRealiazacaoDe filter must exclude the request dated before it.
            var aprovacao = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.FluxoDeAprovacaoPresencial,
                "{\"IdUsuarioLogado\":" + idGestor + ",\"Cursos\":[" + idCurso + "],\"DataRealiazacaoDe\":\"2024-01-01T00:00:00\"}", idGestor).Worksheets["FluxoAprovação"];

            // Level groups start at column 41 and are seven columns wide, so three levels end at
            // 61 and the final approver's document header is at 62. The request refused at level 2
            // shows "--" in the level 3 name column, and row 7 is empty because the earlier
            // request was filtered out.
            Assert.Equal(new object[] { "Documento Nível 3", "Documento aprovador final", "Ana " + s, "Reprovada", "2", "Reprovado", "--", "Bruno " + s, "Aprovada", "3", "Aprovador " + s, null },
                new[] { (4, 55), (4, 62), (5, 21), (5, 36), (5, 40), (5, 52), (5, 56), (6, 21), (6, 36), (6, 40), (6, 56), (7, 1) }.Select(celula => aprovacao.Cells[celula.Item1, celula.Item2].Value));
        }
    }
}
