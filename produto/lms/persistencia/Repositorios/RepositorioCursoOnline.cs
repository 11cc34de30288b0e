/*
 * Serves online courses in two ways. Entity reads and saves go through the unit of work's
 * NHibernate session, which this class never flushes or commits. The participation report is read
 * with Dapper on a separate connection from the read-only connection string.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;
using NHibernate.Linq;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoOnline : IRepositorioCursoOnline
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioCurso _repositorioCurso;

        public RepositorioCursoOnline(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioCurso repositorioCurso)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurso = repositorioCurso;
        }

        public IQueryable<CursoOnline> ObterTodosLazy()
        {
            // This is a deferred query: nothing runs until it is enumerated, and it must be
            // enumerated while the unit of work's session is still open.
            return _unidadeDeTrabalho.Sessao.Query<CursoOnline>();
        }

        public CursoOnline ObterPorTitulo(string titulo)
        {
            // Titulo must match exactly. The result is null when no course has the title, and any
            // one of them when several do, since there is no ordering.
            return _unidadeDeTrabalho.Sessao.Query<CursoOnline>().FirstOrDefault(x => x.Titulo == titulo);
        }

        public void Salvar(CursoOnline curso)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(curso);
        }

        public IList<ParticipacaoCursoOnlineDTO> ObterParticipacoes(int ano)
        {
            // The year filter sits in the LEFT JOIN's ON clause, so a course with no enrolment in
            // that year still appears once with null learner columns. ano = 0 turns the filter off
            // and lists every enrolment.
            const string sql = @"SELECT c.Id AS IdCurso, c.Titulo AS Curso, c.CargaHoraria, c.Custo, c.SiglaMoeda, r.IdUsuario,
       u.Nome AS NomeUsuario, u.Matricula, r.Status, r.DataInscricao, r.DataDeConclusao
FROM CursoOnline c
LEFT JOIN CursoOnlineUsuario r ON r.IdCursoOnline = c.Id AND (@ano = 0 OR DATEPART(year, r.DataInscricao) = @ano)
LEFT JOIN Usuario u ON u.Id = r.IdUsuario
ORDER BY c.Titulo, c.Id, u.Nome";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<ParticipacaoCursoOnlineDTO>(sql, new { ano }).ToList();
            }
        }
    }
}
