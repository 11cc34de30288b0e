using System.Collections.Generic;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.DTO;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    /// <summary>
    /// The analytic report's data; built without a unit of work, it opens its own connection.
    /// </summary>
    public class RepositorioRelatorioAnalitico
    {
        /// <summary>
        /// Every enrolment made through a plan's item, with the plan (titled in the platform's first
        /// language that has a title), the item, its course and the user.
        /// </summary>
        private const string SqlLinhas = @"
SELECT l.IdPAT, (SELECT TOP 1 t.Titulo FROM PATTraducao t WHERE t.IdPAT = l.IdPAT ORDER BY t.IdIdioma) AS TituloPAT,
       l.Id AS IdPATLNT, l.Titulo AS TituloPATLNT, c.Id AS IdCurso, c.Titulo AS TituloCurso, c.Tipo AS TipoCurso,
       u.Matricula, u.Nome, u.Login, u.Email, i.Status
FROM CursosPatLevantamento i
INNER JOIN PATLNT l ON l.Id = i.IdPATLNT
INNER JOIN Curso c ON c.Id = l.IdCurso
INNER JOIN Usuario u ON u.Id = i.IdUsuario
ORDER BY l.IdPAT, l.Id, u.Nome, i.Id";

        /// <summary>
        /// The rows one at a time, read while they are enumerated.
        /// </summary>
        public IEnumerable<RelatorioAnaliticoLinhaDTO> ObterLinhas(FiltrosRelatorioAnaliticoDTO filtros)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                foreach (var linha in conexao.Query<RelatorioAnaliticoLinhaDTO>(SqlLinhas, buffered: false))
                {
                    yield return linha;
                }
            }
        }
    }
}
