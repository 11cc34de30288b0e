/*
 * Reads and writes in-person courses and classes with Dapper, on connections of its own.
 * ImportarCursoETurma finds or creates a course by title and a class by name, then spreads the
 * workload and rebuilds the report rows of the course or class for every language. It finally
 * calls AtualizarAulasDaTurma to turn the class's empty-lesson row into one row per session. Every
 * step passes the same transaction, so a failure anywhere rolls all of it back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoPresencial : IRepositorioCursoPresencial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioCurso _repositorioCurso;

        public RepositorioCursoPresencial(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioCurso repositorioCurso)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurso = repositorioCurso;
        }

        /// <summary>
        /// The year filter applies to the class start, in WHERE, so classes with a NULL DataInicio
        /// appear only with ano = 0. A class with no enrolments appears once with null learner
        /// columns.
        /// </summary>
        public IList<ParticipacaoTurmaPresencialDTO> ObterParticipacoes(int ano)
        {
            const string sql = @"SELECT t.Id AS IdTurma, c.Titulo AS Curso, t.Nome AS Turma, t.DataInicio, t.DataFim, t.CargaHoraria,
       m.IdUsuario, u.Nome AS NomeUsuario, u.Matricula, m.Presente
FROM TurmaPresencial t
JOIN CursoPresencial c ON c.Id = t.IdCursoPresencial
LEFT JOIN MatriculaCursoPresencial m ON m.IdTurmaPresencial = t.Id
LEFT JOIN Usuario u ON u.Id = m.IdUsuario
WHERE @ano = 0 OR DATEPART(year, t.DataInicio) = @ano
ORDER BY c.Titulo, t.DataInicio, t.Id, u.Nome";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<ParticipacaoTurmaPresencialDTO>(sql, new { ano }).ToList();
            }
        }

        /// <summary>
        /// Creates the course (by title) or updates it, and its class (by name, when given), and rewrites
        /// their rows of the in-person report (as the learners' rows, the course's origin and its origins,
        /// categories and competences in the row's language, none when it has none): one per language for the
        /// course, one per session and language for the class (AtualizarAulasDaTurma); the course's workload
        /// also reaches its learners' rows. Returns whether the course and the class were created.
        /// </summary>
        public (bool cursoCriado, bool turmaCriada) ImportarCursoETurma(string titulo, decimal cargaHoraria, string nomeDaTurma, DateTime? dataInicio, DateTime? dataFim, int vagas, string local, string instrutores)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The connection is opened by hand because BeginTransaction needs an open
                // connection. Leaving the using without Commit disposes the transaction and rolls
                // it back.
                conexao.Open();
                using (var transacao = conexao.BeginTransaction())
                {
                    // When several courses share the title, the one with the lowest Id is used.
                    var idCurso = conexao.ExecuteScalar<int?>("SELECT TOP 1 Id FROM CursoPresencial WHERE Titulo = @titulo ORDER BY Id", new { titulo }, transacao);
                    var cursoCriado = idCurso == null;
                    // A new course gets only its title here; its workload comes from the shared
                    // update below, as for an existing course.
                    if (cursoCriado)
                    {
                        conexao.Execute("INSERT INTO CursoPresencial (Titulo) VALUES (@titulo)", new { titulo }, transacao);
                        idCurso = conexao.ExecuteScalar<int>("SELECT SCOPE_IDENTITY()", null, transacao);
                    }

                    int? idTurma = null;
                    var turmaCriada = false;
                    // A null or empty class name skips the class entirely: idTurma stays null and
                    // only the course-level report rows are rewritten.
                    if (!string.IsNullOrEmpty(nomeDaTurma))
                    {
                        idTurma = conexao.ExecuteScalar<int?>("SELECT TOP 1 Id FROM TurmaPresencial WHERE IdCursoPresencial = @idCurso AND Nome = @nomeDaTurma ORDER BY Id", new { idCurso, nomeDaTurma }, transacao);
                        turmaCriada = idTurma == null;
                        if (turmaCriada)
                        {
                            conexao.Execute("INSERT INTO TurmaPresencial (IdCursoPresencial, Nome, DataInicio, DataFim, CargaHoraria) VALUES (@idCurso, @nomeDaTurma, @dataInicio, @dataFim, @cargaHoraria)", new { idCurso, nomeDaTurma, dataInicio, dataFim, cargaHoraria }, transacao);
                            idTurma = conexao.ExecuteScalar<int>("SELECT SCOPE_IDENTITY()", null, transacao);
                        }
                        else
                        {
                            // An existing class has its dates and workload overwritten, set to
                            // NULL when dataInicio or dataFim is null; vagas, local and
                            // instrutores reach only the report rows.
                            conexao.Execute("UPDATE TurmaPresencial SET DataInicio = @dataInicio, DataFim = @dataFim, CargaHoraria = @cargaHoraria WHERE Id = @idTurma", new { idTurma, dataInicio, dataFim, cargaHoraria }, transacao);
                        }
                    }

                    // The workload goes to the course, to all its report rows in every class and
                    // language, and to its learners' rows. This runs before the delete below, so
                    // rows of other classes also carry the new value.
                    conexao.Execute("UPDATE CursoPresencial SET CargaHoraria = @cargaHoraria WHERE Id = @idCurso", new { idCurso, cargaHoraria }, transacao);
                    conexao.Execute("UPDATE RelatorioCursoPresencialCursos SET CargaHorariaDoCurso = @cargaHoraria WHERE IdCurso = @idCurso", new { idCurso, cargaHoraria }, transacao);
                    conexao.Execute("UPDATE CursoPresencialUsuarioRegistro SET CargaHorariaDoCurso = @cargaHoraria WHERE IdCurso = @idCurso", new { idCurso, cargaHoraria }, transacao);
                    // idTurma = NULL is never true in SQL, so semTurma carries the no-class case.
                    // idTurma 8 gives semTurma 0 and deletes the rows of class 8, session rows
                    // included. A null idTurma gives 1 and deletes the course-level rows.
                    conexao.Execute("DELETE FROM RelatorioCursoPresencialCursos WHERE IdCurso = @idCurso AND (IdTurma = @idTurma OR (IdTurma IS NULL AND @semTurma = 1))", new { idCurso, idTurma, semTurma = idTurma == null ? 1 : 0 }, transacao);
                    // Null when there is no class. Otherwise Encerrada only when dataFim is before
                    // today, so a null dataFim or one ending today gives Aberta.
                    var statusDaTurma = idTurma == null ? null : dataFim != null && dataFim < DateTime.Today ? "Encerrada" : "Aberta";
                    // Inserts one row per Idioma row. The origin and the concatenated origins,
                    // categories and competences come from the course's rows left after the
                    // delete, falling back to 0 and empty strings when none remain. TituloDaAula
                    // is NULL for course rows and empty for class rows, which
                    // AtualizarAulasDaTurma relies on.
                    conexao.Execute(@"INSERT INTO RelatorioCursoPresencialCursos (IdCurso, IdOrigemDoCurso, IdTurma, IdIdioma, DataDoRegistro, TituloDoCurso, TituloDaTurma, Instrutores, TipoDoCurso,
       QuantidadeDeVagas, NumeroDeVagasPrevistas, CargaHorariaDoCurso, DataInicioDaTurma, DataFimDaTurma, StatusDaTurma, LocalDaTurma, OrigensConcatenadas, CategoriasCursoConcatenadas, CompetenciasCursoConcatenadas, TituloDaAula)
SELECT @idCurso, ISNULL((SELECT MAX(rc.IdOrigemDoCurso) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = @idCurso), 0), @idTurma, Id, @agora, @titulo, @nomeDaTurma, @instrutores, 0, @vagas, @vagas, @cargaHoraria, @dataInicio, @dataFim, @statusDaTurma, @local,
       ISNULL((SELECT MAX(rc.OrigensConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = @idCurso AND rc.IdIdioma = Idioma.Id), N''),
       ISNULL((SELECT MAX(rc.CategoriasCursoConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = @idCurso AND rc.IdIdioma = Idioma.Id), N''),
       ISNULL((SELECT MAX(rc.CompetenciasCursoConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = @idCurso AND rc.IdIdioma = Idioma.Id), N''),
       CASE WHEN @idTurma IS NULL THEN NULL ELSE N'' END FROM Idioma",
                        new { idCurso, idTurma, agora = DateTime.Now, titulo, nomeDaTurma = idTurma == null ? null : nomeDaTurma, instrutores, vagas, cargaHoraria, dataInicio, dataFim, statusDaTurma, local }, transacao);
                    if (idTurma != null)
                    {
                        // This runs after the insert because the fresh empty-lesson rows are the
                        // templates the session rows copy. It also runs inside the transaction, so
                        // both commit together.
                        AtualizarAulasDaTurma(conexao, transacao, idTurma.Value);
                    }
                    transacao.Commit();
                    // Each flag is true only when this call inserted that row; turmaCriada is
                    // false when no class name was given.
                    return (cursoCriado, turmaCriada);
                }
            }
        }

        /// <summary>
        /// Gives the class one row of the in-person report per session and language, dated by the session and
        /// with its title as the lesson, copied from the class's first row in that language; the row with an
        /// empty lesson that a class without sessions has goes once the class has one.
        /// </summary>
        internal static void AtualizarAulasDaTurma(SqlConnection conexao, SqlTransaction transacao, int idTurma)
        {
            // The templates are the lowest-Id row of the class in each language, and each Agenda
            // row of the class is paired with each template. NOT EXISTS skips a language, date and
            // lesson already present, so a later call adds only new sessions. Two languages and
            // three sessions give six rows; a class with no report rows gets none.
            conexao.Execute(@"INSERT INTO RelatorioCursoPresencialCursos (IdCurso, IdOrigemDoCurso, IdTurma, IdIdioma, DataDoRegistro, DataDaAgenda, TituloDoCurso, TituloDaTurma, Instrutores, TipoDoCurso,
       QuantidadeDeVagas, NumeroDeVagasPrevistas, CargaHorariaDoCurso, DataInicioDaTurma, DataFimDaTurma, StatusDaTurma, LocalDaTurma, OrigensConcatenadas, CategoriasCursoConcatenadas, CompetenciasCursoConcatenadas, TituloDaAula)
SELECT rc.IdCurso, rc.IdOrigemDoCurso, rc.IdTurma, rc.IdIdioma, a.Data, a.Data, rc.TituloDoCurso, rc.TituloDaTurma, rc.Instrutores, rc.TipoDoCurso,
       rc.QuantidadeDeVagas, rc.NumeroDeVagasPrevistas, rc.CargaHorariaDoCurso, rc.DataInicioDaTurma, rc.DataFimDaTurma, rc.StatusDaTurma, rc.LocalDaTurma, rc.OrigensConcatenadas, rc.CategoriasCursoConcatenadas, rc.CompetenciasCursoConcatenadas, ISNULL(a.Titulo, N'')
FROM Agenda a
JOIN RelatorioCursoPresencialCursos rc ON rc.Id IN (SELECT MIN(r.Id) FROM RelatorioCursoPresencialCursos r WHERE r.IdTurma = @idTurma GROUP BY r.IdIdioma)
WHERE a.IdTurmaPresencial = @idTurma
  AND NOT EXISTS (SELECT 1 FROM RelatorioCursoPresencialCursos r WHERE r.IdTurma = @idTurma AND r.IdIdioma = rc.IdIdioma AND r.DataDaAgenda = a.Data AND r.TituloDaAula = ISNULL(a.Titulo, N''))", new { idTurma }, transacao);
            // The empty-lesson row without an agenda date is removed only when the class has
            // sessions, and only after the insert that used it as a template. A session with no
            // title keeps its row, since its DataDaAgenda is set.
            conexao.Execute("DELETE FROM RelatorioCursoPresencialCursos WHERE IdTurma = @idTurma AND DataDaAgenda IS NULL AND TituloDaAula = N'' AND EXISTS (SELECT 1 FROM Agenda WHERE IdTurmaPresencial = @idTurma)", new { idTurma }, transacao);
        }
    }
}
