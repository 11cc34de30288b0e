/*
 * Reads users' coin balances with Dapper over its own SqlConnection instead of the NHibernate
 * session it is built with.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuarioConta : IRepositorioUsuarioConta
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioUsuarioConta(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>Each given user's coin balance (the one the coin imports keep in UsuarioSaldo).</summary>
        public IEnumerable<dynamic> ObterUsuariosMilhas(List<IUsuario> usuarios)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Rows come back as dynamic objects with IdUsuario and Saldo. A user with no
                // balance row is simply missing from the result, and ToList reads everything
                // before the connection closes. An empty user list still goes into IN and yields
                // no rows.
                return conexao.Query("SELECT IdUsuario, Saldo FROM UsuarioSaldo WHERE IdUsuario IN @ids", new { ids = usuarios.Select(u => u.Id).ToList() }).ToList();
            }
        }
    }
}
