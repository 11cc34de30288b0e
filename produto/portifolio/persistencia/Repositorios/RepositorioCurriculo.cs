/*
 * Reads curriculum and internal company data straight from SQL Server with Dapper. Each method
 * opens its own connection on the read-only connection string and disposes it before returning, so
 * no connection or transaction is shared between calls.
 */
using System;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using br.ixvanor.produto.portifolio.dominio.Entidades;
using Dapper;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioCurriculo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCurriculo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The user's curriculum; null when the user has none.
        /// </summary>
        public Curriculo ObterPorUsuario(int idUsuario)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The query is parameterized. TOP 1 with ORDER BY Id DESC makes the row with the
                // highest Id win when a user has several curricula.
                return conexao.QueryFirstOrDefault<Curriculo>("SELECT TOP 1 Id, IdUsuario, DataAlteracao FROM Curriculo WHERE IdUsuario = @idUsuario ORDER BY Id DESC", new { idUsuario });
            }
        }

        /// <summary>
        /// The user's position in the company now: job title, unit, registration, department and
        /// admission date.
        /// </summary>
        public DadosInternosDTO ObterDadosInternos(int idUsuario)
        {
            // The LEFT JOINs keep the user row even when the position, job, unit or department is
            // missing, leaving those columns null. Dapper maps columns by name, so DataAdmissao
            // lands on the private row type.
            const string sql = @"SELECT ca.Nome AS Cargo, un.Nome AS Unidade, u.Matricula, d.Nome AS Area, u.DataAdmissao
FROM Usuario u
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Cargo ca ON ca.Id = p.IdCargo
LEFT JOIN Unidade un ON un.Id = p.IdUnidade
LEFT JOIN Departamento d ON d.Id = p.IdDepartamento
WHERE u.Id = @idUsuario";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                var linha = conexao.QueryFirstOrDefault<LinhaDadosInternos>(sql, new { idUsuario });
                if (linha == null)
                {
                    // An unknown user gives an empty DTO rather than null.
                    return new DadosInternosDTO();
                }

                // For example, 2015-02-01 becomes "01/02/2015". The derived row is then returned
                // as a DadosInternosDTO.
                linha.Admissao = linha.DataAdmissao?.ToString("dd/MM/yyyy");
                return linha;
            }
        }

        private class LinhaDadosInternos : DadosInternosDTO
        {
            public DateTime? DataAdmissao { get; set; }
        }
    }
}
