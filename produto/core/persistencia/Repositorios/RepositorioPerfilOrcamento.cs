/*
 * Checks budget plans and saves their named budget profiles with Dapper. Each call opens a
 * short-lived SqlConnection from a connection string given by Configuracoes, and the NHibernate
 * unit of work the class is built with is not involved in these calls.
 */
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    /// <summary>
    /// The budget profiles of the budget plans.
    /// </summary>
    public class RepositorioPerfilOrcamento
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPerfilOrcamento(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public bool PlanoExiste(int idPlanoOrcamento)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // COUNT(*) counts the rows with this Id, and any count above zero means the plan
                // exists. The row itself is never loaded.
                return conexao.ExecuteScalar<int>("SELECT COUNT(*) FROM PlanoOrcamento WHERE Id = @idPlanoOrcamento", new { idPlanoOrcamento }) > 0;
            }
        }

        /// <summary>
        /// Creates the plan's profile of that name, or updates its amount; returns whether it was created.
        /// </summary>
        public bool Salvar(int idPlanoOrcamento, string nome, decimal valor)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The UPDATE is tried first. A positive affected-row count means a profile with
                // this plan and name already existed, so its Valor is overwritten and false is
                // returned. If two rows matched, both are updated and the result is still false.
                if (conexao.Execute("UPDATE PerfilOrcamento SET Valor = @valor WHERE IdPlanoOrcamento = @idPlanoOrcamento AND Nome = @nome", new { idPlanoOrcamento, nome, valor }) > 0)
                    return false;
                // This line is reached only when the UPDATE touched no rows, so a new profile row
                // is inserted with the same three values.
                conexao.Execute("INSERT INTO PerfilOrcamento (IdPlanoOrcamento, Nome, Valor) VALUES (@idPlanoOrcamento, @nome, @valor)", new { idPlanoOrcamento, nome, valor });
                return true;
            }
        }
    }
}
