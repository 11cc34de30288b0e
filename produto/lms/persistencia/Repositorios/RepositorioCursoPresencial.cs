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
        /// their rows of the in-person report (one per language; as the learners' rows, the course's origins,
        /// none when it has none, and the class's first session as its lesson, none before it has one); the
        /// course's workload also reaches its learners' rows. Returns whether the course and the class were created.
        /// </summary>
        public (bool cursoCriado, bool turmaCriada) ImportarCursoETurma(string titulo, decimal cargaHoraria, string nomeDaTurma, DateTime? dataInicio, DateTime? dataFim, int vagas, string local, string instrutores)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                conexao.Open();
                using (var transacao = conexao.BeginTransaction())
                {
                    var idCurso = conexao.ExecuteScalar<int?>("SELECT TOP 1 Id FROM CursoPresencial WHERE Titulo = @titulo ORDER BY Id", new { titulo }, transacao);
                    var cursoCriado = idCurso == null;
                    if (cursoCriado)
                    {
                        conexao.Execute("INSERT INTO CursoPresencial (Titulo) VALUES (@titulo)", new { titulo }, transacao);
                        idCurso = conexao.ExecuteScalar<int>("SELECT SCOPE_IDENTITY()", null, transacao);
                    }

                    int? idTurma = null;
                    var turmaCriada = false;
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
                            conexao.Execute("UPDATE TurmaPresencial SET DataInicio = @dataInicio, DataFim = @dataFim, CargaHoraria = @cargaHoraria WHERE Id = @idTurma", new { idTurma, dataInicio, dataFim, cargaHoraria }, transacao);
                        }
                    }

                    conexao.Execute("UPDATE CursoPresencial SET CargaHoraria = @cargaHoraria WHERE Id = @idCurso", new { idCurso, cargaHoraria }, transacao);
                    conexao.Execute("UPDATE RelatorioCursoPresencialCursos SET CargaHorariaDoCurso = @cargaHoraria WHERE IdCurso = @idCurso", new { idCurso, cargaHoraria }, transacao);
                    conexao.Execute("UPDATE CursoPresencialUsuarioRegistro SET CargaHorariaDoCurso = @cargaHoraria WHERE IdCurso = @idCurso", new { idCurso, cargaHoraria }, transacao);
                    conexao.Execute("DELETE FROM RelatorioCursoPresencialCursos WHERE IdCurso = @idCurso AND (IdTurma = @idTurma OR (IdTurma IS NULL AND @semTurma = 1))", new { idCurso, idTurma, semTurma = idTurma == null ? 1 : 0 }, transacao);
                    var statusDaTurma = idTurma == null ? null : dataFim != null && dataFim < DateTime.Today ? "Encerrada" : "Aberta";
                    conexao.Execute(@"INSERT INTO RelatorioCursoPresencialCursos (IdCurso, IdTurma, IdIdioma, DataDoRegistro, TituloDoCurso, TituloDaTurma, Instrutores, TipoDoCurso,
       QuantidadeDeVagas, NumeroDeVagasPrevistas, CargaHorariaDoCurso, DataInicioDaTurma, DataFimDaTurma, StatusDaTurma, LocalDaTurma, OrigensConcatenadas, TituloDaAula)
SELECT @idCurso, @idTurma, Id, @agora, @titulo, @nomeDaTurma, @instrutores, 0, @vagas, @vagas, @cargaHoraria, @dataInicio, @dataFim, @statusDaTurma, @local,
       ISNULL((SELECT MAX(rc.OrigensConcatenadas) FROM RelatorioCursoPresencialCursos rc WHERE rc.IdCurso = @idCurso), N''),
       CASE WHEN @idTurma IS NULL THEN NULL ELSE ISNULL((SELECT TOP 1 a.Titulo FROM Agenda a WHERE a.IdTurmaPresencial = @idTurma ORDER BY a.Data, a.Id), N'') END FROM Idioma",
                        new { idCurso, idTurma, agora = DateTime.Now, titulo, nomeDaTurma = idTurma == null ? null : nomeDaTurma, instrutores, vagas, cargaHoraria, dataInicio, dataFim, statusDaTurma, local }, transacao);
                    transacao.Commit();
                    return (cursoCriado, turmaCriada);
                }
            }
        }
    }
}
