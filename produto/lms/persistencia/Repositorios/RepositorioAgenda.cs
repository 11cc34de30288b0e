/*
 * Reads the date of one Agenda row with Dapper, on a connection of its own opened from the
 * read-only connection string rather than through the unit of work's session.
 */
using System;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioAgenda
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAgenda(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The date of the session, or null when there is no such session.
        /// </summary>
        public DateTime? ObterData(int idAgenda)
        {
            // A new connection is opened for each call and disposed on return, so changes not yet
            // flushed in the unit of work's session are not seen here.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Gives null both when no row has the id and when the row's Data is NULL.
                return conexao.ExecuteScalar<DateTime?>("SELECT Data FROM Agenda WHERE Id = @idAgenda", new { idAgenda });
            }
        }
    }
}
