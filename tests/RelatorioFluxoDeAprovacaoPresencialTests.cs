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
            var idCurso = new Random().Next(1000000, 2000000000);
            var idTurma = idCurso + 1;
            int idGestor;
            using (var conexao = RelatoriosDeUsuarios.Conexao())
            {
                idGestor = RelatoriosDeUsuarios.Usuario(conexao, "Gestor " + s).id;
                var idPosicao = RelatoriosDeUsuarios.Inserir(conexao, "Posicao", new { IdUsuario = idGestor });
                conexao.Execute("UPDATE Usuario SET IdPosicao = @idPosicao WHERE Id = @idGestor", new { idPosicao, idGestor });
                var idEmpresa = RelatoriosDeUsuarios.Inserir(conexao, "Empresa", new { Nome = "Empresa " + s });
                var ana = RelatoriosDeUsuarios.Usuario(conexao, "Ana " + s, idEmpresa, documento: "A" + s).id;
                var bruno = RelatoriosDeUsuarios.Usuario(conexao, "Bruno " + s, idEmpresa, documento: "B" + s).id;
                var aprovadores = new[] { "Primeiro", "Segundo", "Final" };
                var ids = Array.ConvertAll(aprovadores, nome => RelatoriosDeUsuarios.Usuario(conexao, nome + " " + s, idEmpresa, documento: nome.Substring(0, 1) + s).id);
                RelatoriosDeUsuarios.Inserir(conexao, "RelatorioCursoPresencialCursos", new
                {
                    IdCurso = idCurso, IdTurma = idTurma, TituloDoCurso = "Curso " + s, TituloDaAula = "Aula " + s, TituloDaTurma = "Turma " + s, CargaHorariaDoCurso = 8m,
                    DataDoRegistro = new DateTime(2024, 3, 1), DataInicioDaTurma = new DateTime(2024, 3, 10), DataFimDaTurma = new DateTime(2024, 3, 11),
                    ConteudoDoCurso = "<p>Normas</p>", Fornecedor = "Forn " + s, LocalDaTurma = "Sala 1"
                });
                RelatoriosDeUsuarios.Inserir(conexao, "DespesaTurma", new { IdTurmaPresencial = idTurma, IdDespesa = 1, Valor = 300m, SiglaMoeda = "BRL" });
                var inscricao = RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencial", new { IdTurma = idTurma, IdUsuario = ana, Status = "Aprovada", StatusAtualDaInscricao = "Inscrito", DataDeSolicitacao = new DateTime(2024, 2, 1), DataDeAprovacaoOuCancelamento = new DateTime(2024, 2, 5) });
                var cancelamento = RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencial", new { IdTurma = idTurma, IdUsuario = bruno, EhCancelamento = true, Status = "Pendente", Justificativa = "Viagem", DataDeSolicitacao = new DateTime(2024, 2, 6) });
                foreach (var (idSolicitacao, nivel, idAprovador, status) in new[] { (inscricao, 1, ids[0], "Aprovado"), (inscricao, 2, ids[1], "Aprovado"), (inscricao, 0, ids[2], "Aprovado"), (cancelamento, 1, ids[0], "Pendente") })
                {
                    RelatoriosDeUsuarios.Inserir(conexao, "SolicitacaoCursoPresencialAprovador", new { IdSolicitacao = idSolicitacao, Nivel = nivel, IdUsuario = idAprovador, Status = status, Data = new DateTime(2024, 2, 2 + nivel) });
                }
            }

            var pasta = RelatorioCursoPresencialTests.Gerar(Enumeradores.TipoDeOperacao.FluxoDeAprovacaoPresencial, "{\"IdUsuarioLogado\":" + idGestor + ",\"Cursos\":[" + idCurso + "]}", idGestor);

            var aprovacao = pasta.Worksheets["FluxoAprovação"];
            Assert.Equal(new[] { idCurso.ToString(), "Curso " + s, "Presencial", "Normas", null, null, "Forn " + s, null, "08:00", "Aula " + s, "Turma " + s, "Sala 1", null, "10/03/2024", "11/03/2024", "BRL" },
                RelatorioCursoPresencialTests.Linha(aprovacao, 5, 16));
            Assert.Equal(new object[] { "Departamento", "Ana " + s, "Aprovada", "2", "Documento Nível 1", "P" + s, "Primeiro " + s, "Segundo " + s, "Nome aprovador final", "Final " + s, "Inscrito", null },
                new[] { "Z4", "U5", "AJ5", "AN5", "AO4", "AO5", "AP5", "AW5", "BD4", "BD5", "BJ5", "A6" }.Select(celula => aprovacao.Cells[celula].Value));
            var cancelamentos = pasta.Worksheets["FluxoCancelamento"];
            Assert.Equal(new object[] { "Bruno " + s, "Pendente", "Viagem", "1", "Primeiro " + s, "Pendente", "Nome aprovador final", null, null },
                new[] { "U5", "AJ5", "AK5", "AO5", "AQ5", "AT5", "AX4", "AX5", "A6" }.Select(celula => cancelamentos.Cells[celula].Value));
        }
    }
}
