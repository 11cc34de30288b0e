/*
 * Loads the job positions of one curriculum from the read-only database with Dapper, joins each
 * position to its company, and returns them newest first. Each row is first read into the private
 * LinhaCargo, which adds the raw dates. The query then uses those dates to fill the DTO's current
 * flag and its text periods, and returns the items typed as the DTO.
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
    public class RepositorioPortifolioHistoricoProfissionalCargo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPortifolioHistoricoProfissionalCargo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// The positions of the curriculum's professional history with their company, the latest
        /// first; a position with no end is the current one.
        /// </summary>
        public List<PosicaoHistoricoProfissionalDTO> ObterPorCurriculo(int idCurriculo)
        {
            // Rows come out with the newest start date first; when two positions start on the same
            // day, the one with the higher Id comes first.
            const string sql = @"SELECT c.Cargo, c.DataInicio, c.DataFim, e.Nome AS Empresa, c.NivelCargo, c.Departamento, c.Gestor, c.NivelSalarial
FROM PortifolioHistoricoProfissionalCargo c
JOIN PortifolioHistoricoProfissionalEmpresa e ON e.Id = c.IdPortifolioHistoricoProfissionalEmpresa
WHERE e.IdCurriculo = @idCurriculo
ORDER BY c.DataInicio DESC, c.Id DESC";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The items returned are still LinhaCargo instances at run time; the cast below
                // only changes their static type.
                return conexao.Query<LinhaCargo>(sql, new { idCurriculo })
                    .Select(linha =>
                    {
                        linha.EhAtual = !linha.DataFim.HasValue;
                        // In this custom format the '/' stands for the current culture's date
                        // separator. A null date gives a null text.
                        linha.PeriodoInicio = linha.DataInicio?.ToString("dd/MM/yyyy");
                        linha.PeriodoFim = linha.DataFim?.ToString("dd/MM/yyyy");
                        return (PosicaoHistoricoProfissionalDTO)linha;
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Adds the two nullable date columns so Dapper has properties to fill for them.
        /// </summary>
        private class LinhaCargo : PosicaoHistoricoProfissionalDTO
        {
            public DateTime? DataInicio { get; set; }
            public DateTime? DataFim { get; set; }
        }
    }
}
