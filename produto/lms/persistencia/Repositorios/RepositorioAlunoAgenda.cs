using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioAlunoAgenda
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAlunoAgenda(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public bool EstaNaAgenda(int idAgenda, int idUsuario)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM AlunoAgenda WHERE IdAgenda = @idAgenda AND IdUsuario = @idUsuario", new { idAgenda, idUsuario }) > 0;
            }
        }

        /// <summary>
        /// Puts the learner on the session (enrolling them in its class if they are not yet) with the
        /// status given (NULL: the session is not held yet), and adds their row to the in-person report, dated
        /// by the session (its lesson; the course's origin, origins, categories and competences, none when its
        /// rows have none; the company, directorate, department, unit, job, job level and leader of the
        /// learner's position); the class's report rows get the sessions it has now.
        /// </summary>
        public void Inserir(int idAgenda, int idUsuario, int? statusNaAgenda, bool ehHistorico)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                conexao.Open();
                using (var transacao = conexao.BeginTransaction())
                {
                    conexao.Execute("INSERT INTO AlunoAgenda (IdAgenda, IdUsuario, Status) VALUES (@idAgenda, @idUsuario, @statusNaAgenda)", new { idAgenda, idUsuario, statusNaAgenda }, transacao);
                    conexao.Execute(@"INSERT INTO MatriculaCursoPresencial (IdTurmaPresencial, IdUsuario, Presente)
SELECT a.IdTurmaPresencial, @idUsuario, 1 FROM Agenda a
WHERE a.Id = @idAgenda AND NOT EXISTS (SELECT 1 FROM MatriculaCursoPresencial m WHERE m.IdTurmaPresencial = a.IdTurmaPresencial AND m.IdUsuario = @idUsuario)", new { idAgenda, idUsuario }, transacao);
                    conexao.Execute(@"INSERT INTO CursoPresencialUsuarioRegistro (IdUsuario, IdCurso, IdOrigemDoCurso, IdEmpresa, IdDepartamento, IdUnidade, IdTurma, IdAgenda, IdAula, DataDoRegistro, DataDaAgenda,
       EhHistorico, Publico, TipoDoCurso, StatusNaTurma, StatusNoCurso, TituloDoCurso, TituloDaAula, TituloDaTurma, CargaHorariaDoCurso, OrigensConcatenadas, CategoriasCursoConcatenadas, CompetenciasCursoConcatenadas, DepartamentoNiveis,
       NomeDaEmpresa, NomeDaDiretoria, NomeDoDepartamento, NomeDaUnidade, NomeDoCargo, CargoNivelUsuario, IdLider)
SELECT u.Id, t.IdCursoPresencial, ISNULL((SELECT MAX(rc.IdOrigemDoCurso) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = c.Id), 0), p.IdEmpresa, p.IdDepartamento, p.IdUnidade, t.Id, a.Id, a.Id, a.Data, a.Data,
       @ehHistorico, 1, 0, 0, 1, c.Titulo, a.Titulo, t.Nome, ISNULL(c.CargaHoraria, 0), ISNULL((SELECT MAX(rc.OrigensConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = c.Id AND rc.IdIdioma = 1), N''),
       ISNULL((SELECT MAX(rc.CategoriasCursoConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = c.Id AND rc.IdIdioma = 1), N''),
       ISNULL((SELECT MAX(rc.CompetenciasCursoConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = c.Id AND rc.IdIdioma = 1), N''),
       (SELECT TOP 1 d.DepartamentoNiveis FROM DepartamentoNiveisConcatenados d WHERE d.IdOriginal = p.IdDepartamento AND d.IdIdioma = 1), e.Nome, di.Nome, dp.Nome, un.Nome, cg.Nome, nc.Nome, pp.IdUsuario
FROM Agenda a
JOIN TurmaPresencial t ON t.Id = a.IdTurmaPresencial
JOIN CursoPresencial c ON c.Id = t.IdCursoPresencial
JOIN Usuario u ON u.Id = @idUsuario
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
LEFT JOIN Departamento dp ON dp.Id = p.IdDepartamento
LEFT JOIN Unidade un ON un.Id = p.IdUnidade
LEFT JOIN Diretoria di ON di.Id = un.IdDiretoria
LEFT JOIN Cargo cg ON cg.Id = p.IdCargo
LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
LEFT JOIN Posicao pp ON pp.Id = p.IdPosicaoPai
WHERE a.Id = @idAgenda", new { idAgenda, idUsuario, ehHistorico }, transacao);
                    if (statusNaAgenda != null)
                    {
                        AtualizarStatus(conexao, transacao, idAgenda, idUsuario, statusNaAgenda.Value);
                    }
                    AtualizarAulas(conexao, transacao, idAgenda, idUsuario);
                    RepositorioCursoPresencial.AtualizarAulasDaTurma(conexao, transacao, conexao.ExecuteScalar<int>("SELECT IdTurmaPresencial FROM Agenda WHERE Id = @idAgenda", new { idAgenda }, transacao));
                    transacao.Commit();
                }
            }
        }

        /// <summary>
        /// Records the learner's attendance at the session (AgendaUsuarioStatus: 0 attended, 1 absent,
        /// 2 dispensed), on their enrolment and their row of the in-person report.
        /// </summary>
        public void RegistrarPresenca(int idAgenda, int idUsuario, int statusNaAgenda)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                conexao.Open();
                using (var transacao = conexao.BeginTransaction())
                {
                    AtualizarStatus(conexao, transacao, idAgenda, idUsuario, statusNaAgenda);
                    AtualizarAulas(conexao, transacao, idAgenda, idUsuario);
                    transacao.Commit();
                }
            }
        }

        private static void AtualizarStatus(SqlConnection conexao, SqlTransaction transacao, int idAgenda, int idUsuario, int statusNaAgenda)
        {
            conexao.Execute("UPDATE AlunoAgenda SET Status = @statusNaAgenda WHERE IdAgenda = @idAgenda AND IdUsuario = @idUsuario", new { idAgenda, idUsuario, statusNaAgenda }, transacao);
            conexao.Execute("UPDATE MatriculaCursoPresencial SET Presente = @presente WHERE IdUsuario = @idUsuario AND IdTurmaPresencial = (SELECT IdTurmaPresencial FROM Agenda WHERE Id = @idAgenda)", new { idAgenda, idUsuario, presente = statusNaAgenda != 1 }, transacao);
            conexao.Execute("UPDATE CursoPresencialUsuarioRegistro SET StatusNaAgenda = @statusNaAgenda WHERE IdAgenda = @idAgenda AND IdUsuario = @idUsuario", new { idAgenda, idUsuario, statusNaAgenda }, transacao);
        }

        /// <summary>
        /// The learner's rows of the in-person report in the session's class get the class's sessions,
        /// those the learner attended and the percentage they make, and their statuses: once every session
        /// is attended, approved (1) in the class and the course concluded (3), dated by the last session, on
        /// that session's row; absent (3 in the class, 6 in the course) on a session missed, dispensed (7) in
        /// the class on one dispensed; else enrolled (0) in the class and, in the course, enrolled (1) before
        /// any session is attended and in progress (2) after.
        /// </summary>
        private static void AtualizarAulas(SqlConnection conexao, SqlTransaction transacao, int idAgenda, int idUsuario)
        {
            var idTurma = conexao.ExecuteScalar<int>("SELECT IdTurmaPresencial FROM Agenda WHERE Id = @idAgenda", new { idAgenda }, transacao);
            var aulas = conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM Agenda WHERE IdTurmaPresencial = @idTurma", new { idTurma }, transacao);
            var concluidas = conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM AlunoAgenda aa JOIN Agenda a ON a.Id = aa.IdAgenda WHERE a.IdTurmaPresencial = @idTurma AND aa.IdUsuario = @idUsuario AND aa.Status = 0", new { idTurma, idUsuario }, transacao);
            conexao.Execute("UPDATE CursoPresencialUsuarioRegistro SET QuantidadeDeAulas = @aulas, QtdAulasConcluidasPresencial = @concluidas, PorcentagemDeConclusaoDoCurso = @porcentagem WHERE IdTurma = @idTurma AND IdUsuario = @idUsuario",
                new { idTurma, idUsuario, aulas, concluidas, porcentagem = aulas == 0 ? 0m : 100m * concluidas / aulas }, transacao);
            var idAgendaDaConclusao = aulas > 0 && concluidas == aulas
                ? conexao.ExecuteScalar<int?>("SELECT TOP 1 a.Id FROM Agenda a WHERE a.IdTurmaPresencial = @idTurma ORDER BY a.Data DESC, a.Id DESC", new { idTurma }, transacao) : null;
            conexao.Execute(@"UPDATE CursoPresencialUsuarioRegistro SET StatusNoCurso = CASE WHEN IdAgenda = @idAgendaDaConclusao THEN 3 WHEN StatusNaAgenda = 1 THEN 6 WHEN @concluidas = 0 THEN 1 ELSE 2 END,
       StatusNaTurma = CASE WHEN @aprovado = 1 THEN 1 WHEN StatusNaAgenda = 1 THEN 3 WHEN StatusNaAgenda = 2 THEN 7 ELSE 0 END,
       DataConclusaoCurso = CASE WHEN IdAgenda = @idAgendaDaConclusao THEN DataDaAgenda ELSE NULL END
WHERE IdTurma = @idTurma AND IdUsuario = @idUsuario AND IdAgenda IS NOT NULL", new { idTurma, idUsuario, idAgendaDaConclusao, concluidas, aprovado = idAgendaDaConclusao != null }, transacao);
        }
    }
}
