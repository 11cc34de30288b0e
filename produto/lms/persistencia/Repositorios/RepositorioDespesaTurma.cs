/*
 * Reads the recorded expenses of an in-person class and the class's enrolment count, each with
 * Dapper on a connection of its own from the read-only connection string.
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
    public class RepositorioDespesaTurma
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDespesaTurma(IUnidadeDeTrabalho unidadeDeTrabalho)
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
                // Runs the same query as RepositorioDespesa.ListarPorTurma: rows are ordered by
                // IdDespesa, and the list is empty when the class has none.
                return conexao.Query<DespesaValorDTO>(@"SELECT IdDespesa, Valor, SiglaMoeda FROM DespesaTurma
                    WHERE IdTurmaPresencial = @idTurma ORDER BY IdDespesa", new { idTurma }).ToList();
            }
        }

        /// <summary>
        /// How many are enrolled in an in-person class.
        /// </summary>
        public int ObterQuantidadeDeMatriculados(int idTurma)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // COUNT(*) counts every enrolment row of the class whatever its Presente value,
                // and gives 0 for a class with none or an unknown id.
                return conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM MatriculaCursoPresencial WHERE IdTurmaPresencial = @idTurma", new { idTurma });
            }
        }
    }
}
