/*
 * Loads a user's extracurricular courses with Dapper on a fresh read-only connection. It maps each
 * row into the export DTO, formatting hours and dates as text, before the connection closes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using Dapper;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioCursoExtracurricular
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCursoExtracurricular(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The user's extracurricular courses, in the order they were taken: title, hours, status
        /// as recorded and the day they were taken.
        /// </summary>
        public List<CursoExtracurricularExportacaoDTO> ObterPorUsuario(int idUsuario)
        {
            // The sort is by RealizadoEm first, and SQL Server puts null dates first in ascending
            // order. Id breaks ties between courses taken on the same day.
            const string sql = @"SELECT Titulo, CargaHoraria, Status, RealizadoEm FROM CursoExtracurricular WHERE IdUsuario = @idUsuario ORDER BY RealizadoEm, Id";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // ToList runs inside the using block, so every row is read before the connection
                // is disposed. Hours drop trailing zeros and keep up to two decimals, so 20.00
                // gives "20" and 1.50 gives "1.5". A null RealizadoEm leaves DataConclusao null.
                return conexao.Query<LinhaCursoExtracurricular>(sql, new { idUsuario })
                    .Select(linha => new CursoExtracurricularExportacaoDTO
                    {
                        Nome = linha.Titulo,
                        CargaHoraria = linha.CargaHoraria.ToString("0.##"),
                        Status = linha.Status,
                        DataConclusao = linha.RealizadoEm?.ToString("dd/MM/yyyy")
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Column-shaped row for Dapper. Titulo and RealizadoEm become Nome and DataConclusao in
        /// the DTO.
        /// </summary>
        private class LinhaCursoExtracurricular
        {
            public string Titulo { get; set; }
            public decimal CargaHoraria { get; set; }
            public string Status { get; set; }
            public DateTime? RealizadoEm { get; set; }
        }
    }
}
