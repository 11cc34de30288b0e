/*
 * Lists a user's courses from online course records and in-person class enrolments, joined by
 * UNION ALL in one query whose columns Dapper maps by name onto CursoDoAlunoDTO.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAluno(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The user's online courses (the latest record of each) and in-person classes (completed
        /// when present, missed when not), ordered by title.
        /// </summary>
        public List<CursoDoAlunoDTO> ObterCursosDoAluno(int idUsuario)
        {
            // The MAX(r2.Id) subquery keeps one online row per user and course, the one with the
            // highest Id: rows 10, 14 and 21 for the same course give only 21. In-person rows have
            // no status column, so Presente = 1 becomes 3 and 0 or NULL becomes 6. The first
            // SELECT's aliases name the columns of both halves, and ORDER BY sorts the combined
            // result.
            const string sql = @"SELECT c.Titulo, N'CursoOnline' AS Tipo, c.CargaHoraria, r.Status, r.MotivoReprovacao, r.DataDeConclusao AS DataConclusao
FROM CursoOnlineUsuario r
JOIN CursoOnline c ON c.Id = r.IdCursoOnline
WHERE r.IdUsuario = @idUsuario
  AND r.Id = (SELECT MAX(r2.Id) FROM CursoOnlineUsuario r2 WHERE r2.IdUsuario = r.IdUsuario AND r2.IdCursoOnline = r.IdCursoOnline)
UNION ALL
SELECT c.Titulo, N'CursoPresencial' AS Tipo, t.CargaHoraria, CASE WHEN m.Presente = 1 THEN 3 ELSE 6 END AS Status, NULL AS MotivoReprovacao, t.DataFim AS DataConclusao
FROM MatriculaCursoPresencial m
JOIN TurmaPresencial t ON t.Id = m.IdTurmaPresencial
JOIN CursoPresencial c ON c.Id = t.IdCursoPresencial
WHERE m.IdUsuario = @idUsuario
ORDER BY Titulo";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<CursoDoAlunoDTO>(sql, new { idUsuario }).ToList();
            }
        }
    }
}
