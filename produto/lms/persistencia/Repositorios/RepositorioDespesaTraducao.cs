/*
 * Lists the translations of one expense with Dapper, on a connection of its own opened from the
 * read-only connection string.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioDespesaTraducao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDespesaTraducao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Returns one row per translation, ordered by IdIdioma; an expense without translations
        /// gives an empty list.
        /// </summary>
        public IList<DespesaTraducaoDTO> ListarPorDespesa(int idDespesa)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<DespesaTraducaoDTO>("SELECT IdDespesa, IdIdioma, Descricao FROM DespesaTraducao WHERE IdDespesa = @idDespesa ORDER BY IdIdioma",
                    new { idDespesa }).ToList();
            }
        }
    }
}
