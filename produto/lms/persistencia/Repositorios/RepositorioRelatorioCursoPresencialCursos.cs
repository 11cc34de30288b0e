using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoPresencialCursos : IRepositorioRelatorioCursoPresencialCursos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRelatorioCursoPresencialCursos(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The records of the report, read when the query is asked for; the callers' filters,
        /// joins and subqueries then run on them in memory.
        /// </summary>
        public IQueryable<IRelatorioCursoPresencialCursos> ObterTodosLazy()
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<RelatorioCursoPresencialCursos>("SELECT * FROM RelatorioCursoPresencialCursos").ToList().AsQueryable<IRelatorioCursoPresencialCursos>();
            }
        }
    }
}
