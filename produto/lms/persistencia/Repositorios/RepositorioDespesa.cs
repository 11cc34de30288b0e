/*
 * Reads expense data with Dapper, each call on a connection of its own from the read-only
 * connection string: the values recorded for one class, and expense types by id.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.core.enumerador;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioDespesa
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDespesa(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The expenses of an in-person class, one per expense type.
        /// </summary>
        public IList<DespesaValorDTO> ListarPorTurma(int idTurma)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The list is ordered by IdDespesa; a class with no expenses, or an unknown id,
                // gives an empty list.
                return conexao.Query<DespesaValorDTO>(@"SELECT IdDespesa, Valor, SiglaMoeda FROM DespesaTurma
                    WHERE IdTurmaPresencial = @idTurma ORDER BY IdDespesa", new { idTurma }).ToList();
            }
        }

        /// <summary>
        /// The expense types by id.
        /// </summary>
        public IList<DespesaDTO> ListarPorIds(IEnumerable<int> ids)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Dapper expands IN @ids into one parameter per id; an empty sequence gives an
                // empty list, and a null ids throws in ToList. Rows come back in no set order.
                // Their dynamic columns are converted one by one, and a Status with no matching
                // enum member is still cast.
                return conexao.Query(@"SELECT Id, Status, CampoFixo FROM Despesa WHERE Id IN @ids", new { ids = ids.ToList() })
                    .Select(d => new DespesaDTO { Id = System.Convert.ToInt32(d.Id), Status = (eStatusAtivoInativo)System.Convert.ToInt32(d.Status), CampoFixo = System.Convert.ToBoolean(d.CampoFixo) })
                    .ToList();
            }
        }
    }
}
