/*
 * Serves the online course reports. It offers a lazy LINQ query over the mapped report entity
 * through the unit of work's session. It also runs Dapper queries on a read-only connection for
 * the department-level columns, the per-course and per-class summaries, and the per-user rows. The
 * summary statements combine SQL fragments and the parameter object from SqlRelatorioCursoOnline,
 * so its counting columns, record filter and parameters must stay consistent with the GROUP BY and
 * HAVING written here.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Extensions;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;
using NHibernate.Linq;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoOnlineCursos : IRepositorioRelatorioCursoOnlineCursos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRelatorioCursoOnlineCursos(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IQueryable<IRelatorioCursoOnlineCursos> ObterTodosLazy()
        {
            // Nothing is read until the caller enumerates the query, which then runs through the
            // unit of work's session.
            return _unidadeDeTrabalho.Sessao.Query<RelatorioCursoOnlineCursos>();
        }

        /// <summary>
        /// One entry per department level: as many as the longest level path ('|' between names) of the
        /// online course records, and at least the top one, whose column holds the Diretoria.
        /// </summary>
        public List<string> RetornaDepartamentoNiveis()
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Counts a path's levels as its number of "|" separators plus one, by comparing
                // its length with and without them. For example, "A|B|C" has length 5, or 3
                // without the bars, which gives 3 levels. Null and empty paths are excluded. MAX
                // over no rows yields null, which becomes 0.
                var niveis = conexao.ExecuteScalar<int?>("SELECT MAX(LEN(DepartamentoNiveis) - LEN(REPLACE(DepartamentoNiveis, '|', '')) + 1) FROM CursoOnlineUsuario WHERE DepartamentoNiveis IS NOT NULL AND DepartamentoNiveis <> ''") ?? 0;
                // At least one column is always returned, so 0 or 1 level gives just dep_nivel_0.
                // Three levels give dep_nivel_0, dep_nivel_1 and dep_nivel_2.
                return Enumerable.Range(0, Math.Max(niveis, 1)).Select(nivel => "dep_nivel_" + nivel).ToList();
            }
        }

        public IEnumerable<RelatorioCursoOnlineTreinamentoDTO> ObterDadosTreinamento(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo)
        {
            var sql = "SELECT c.Id AS IdCursoOnLine, c.Titulo, c.Instituicao, c.OrigensConcatenadas, c.CategoriasConcatenadas, c.CompetenciasConcatenadas, " +
                      "CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHorariaDecimalNova, " + SqlRelatorioCursoOnline.Recurso(SqlRelatorioCursoOnline.ChaveTipoDeCurso) + " AS TipoDeCursoOnline, c.CursoStatus, c.Grupo, " +
                      "(SELECT COUNT(*) FROM TurmaOnline t WHERE t.IdCursoOnline = c.Id) AS QtdeTurma, " + SqlRelatorioCursoOnline.Contagens +
                      " FROM CursoOnline c LEFT JOIN CursoOnlineUsuario r ON r.IdCursoOnline = c.Id AND " + SqlRelatorioCursoOnline.FiltroDosRegistros +
                      " WHERE c.IdIdioma = @IdIdioma AND (@TodosOsCursos = 1 OR c.Id IN @Cursos)" +
                      " GROUP BY c.Id, c.Titulo, c.Instituicao, c.OrigensConcatenadas, c.CategoriasConcatenadas, c.CompetenciasConcatenadas, c.CargaHoraria, c.Tipo, c.CursoStatus, c.Grupo" +
                      " HAVING COUNT(r.Id) > 0 OR (@De IS NULL AND @Ate IS NULL) ORDER BY c.Titulo";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                var linhas = conexao.Query<RelatorioCursoOnlineTreinamentoDTO>(sql, SqlRelatorioCursoOnline.Parametros(filtros, tipoPeriodo)).ToList();
                // The workload is read as text and converted to hours and minutes by
                // ObterCargaHorariaNoFormatoHHmm. The per-class query instead fills CargaHoraria
                // with the raw text in SQL.
                linhas.ForEach(linha => linha.CargaHoraria = linha.CargaHorariaDecimalNova.ObterCargaHorariaNoFormatoHHmm());
                return linhas;
            }
        }

        public IEnumerable<RelatorioCursoOnlineTurmaDTO> ObterDadosTurma(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo)
        {
            // Starts from classes, so each class of a matching course becomes a row and courses
            // without classes are absent. Records join by class, not by course. SQL Server's
            // CONVERT style 103 returns the start and end dates as dd/mm/yyyy text.
            var sql = "SELECT c.Id AS IdCursoOnLine, c.Titulo, c.OrigensConcatenadas, c.CategoriasConcatenadas, c.CompetenciasConcatenadas, " +
                      "CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHoraria, CAST(c.CargaHoraria AS NVARCHAR(20)) AS CargaHorariaDecimalNova, " + SqlRelatorioCursoOnline.Recurso(SqlRelatorioCursoOnline.ChaveTipoDeCurso) + " AS TipoDeCursoOnline, c.CursoStatus, c.Grupo, " +
                      "t.Nome AS NomeTurma, CONVERT(VARCHAR(10), t.DataInicial, 103) AS DataDeInicio, CONVERT(VARCHAR(10), t.DataFinal, 103) AS DataDeTermino, t.QuantidadeDeVagas AS NumeroDeVagas, " + SqlRelatorioCursoOnline.Contagens +
                      " FROM TurmaOnline t JOIN CursoOnline c ON c.Id = t.IdCursoOnline LEFT JOIN CursoOnlineUsuario r ON r.IdTurmaOnline = t.Id AND " + SqlRelatorioCursoOnline.FiltroDosRegistros +
                      " WHERE c.IdIdioma = @IdIdioma AND (@TodosOsCursos = 1 OR c.Id IN @Cursos)" +
                      " GROUP BY c.Id, c.Titulo, c.OrigensConcatenadas, c.CategoriasConcatenadas, c.CompetenciasConcatenadas, c.CargaHoraria, c.Tipo, c.CursoStatus, c.Grupo, t.Id, t.Nome, t.DataInicial, t.DataFinal, t.QuantidadeDeVagas" +
                      " HAVING COUNT(r.Id) > 0 OR (@De IS NULL AND @Ate IS NULL) ORDER BY c.Titulo, t.Nome";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<RelatorioCursoOnlineTurmaDTO>(sql, SqlRelatorioCursoOnline.Parametros(filtros, tipoPeriodo)).ToList();
            }
        }

        public IEnumerable<RelatorioCursoOnlineUsuarioDTO> ObterDados(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The per-user rows come from the shared Usuarios statement with the same
                // parameter object. They are materialised before the connection closes.
                return conexao.Query<RelatorioCursoOnlineUsuarioDTO>(SqlRelatorioCursoOnline.Usuarios, SqlRelatorioCursoOnline.Parametros(filtros, tipoPeriodo)).ToList();
            }
        }
    }
}
