/*
 * Reads survey grades from the read-only database with Dapper and groups them by in-person class.
 * It implements the response repository interface and keeps the unit of work it receives in a
 * field.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.survey.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioAvaliacaoPesquisaResposta : IRepositorioAvaliacaoPesquisaResposta
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAvaliacaoPesquisaResposta(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IDictionary<int, List<decimal>> ObterNotasPorTurma(IEnumerable<int> idsTurmas)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<NotaDaTurma>(@"SELECT p.IdTurmaPresencial AS IdTurma, r.Nota FROM AvaliacaoPesquisaResposta r
                        JOIN AvaliacaoPesquisa p ON p.Id = r.IdAvaliacaoPesquisa
                        WHERE p.IdTurmaPresencial IN @idsTurmas AND r.Nota IS NOT NULL", new { idsTurmas = idsTurmas.ToList() })
                    .GroupBy(n => n.IdTurma)
                    .ToDictionary(n => n.Key, n => n.Select(x => x.Nota).ToList());
            }
        }

        /// <summary>
        /// The row that Dapper fills from the query's two columns.
        /// </summary>
        private class NotaDaTurma
        {
            public int IdTurma { get; set; }
            public decimal Nota { get; set; }
        }
    }
}
