/*
 * Reads configuration values by name directly from the Configuracao table with Dapper over the
 * read-only connection string. It never uses the injected unit of work or its session.
 */
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using Dapper;

namespace br.ixvanor.produto.core.persistencia.Repositorios.ConfiguracaoProdutos
{
    public class RepositorioConfiguracoesProdutos : IRepositorioConfiguracoesProdutos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracoesProdutos(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public string ObterValor(string nome)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Dapper opens the connection itself. With repeated names the lowest Id wins, and
                // no match yields null.
                return conexao.QueryFirstOrDefault<string>("SELECT TOP 1 Valor FROM Configuracao WHERE Nome = @nome ORDER BY Id", new { nome });
            }
        }
    }
}
