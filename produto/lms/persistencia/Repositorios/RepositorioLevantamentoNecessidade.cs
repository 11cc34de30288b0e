/*
 * Builds the needs-survey report by running one fixed SQL query with Dapper on a read-only
 * connection. The query reaches every survey through an inner join to its user, and reaches
 * course, position and organisation data through left joins, so a missing course or position
 * leaves nulls in the row rather than dropping it. Rows are first read into a private subclass
 * that carries the raw status and sex codes. The method turns those codes into enum names before
 * it returns the rows as the base DTO.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO.LevantamentoNecessidade;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioLevantamentoNecessidade : IRepositorioLevantamentoNecessidade
    {
        /// <summary>
        /// Every survey with its plan and the responsible body (named in the platform's first
        /// language that has a name), its course and its employee with the employee's position.
        /// </summary>
        private const string SqlDadosRelatorio = @"
SELECT ln.Id AS IdLevantamentoNecessidade, ln.Titulo, ln.Aprovada, ln.Justificativa AS justificativa,
       CASE WHEN ln.IdPAT IS NULL THEN 0 ELSE 1 END AS VinculadoAlgumPlano, ln.IdPAT AS idPAT,
       (SELECT TOP 1 t.Titulo FROM PATTraducao t WHERE t.IdPAT = ln.IdPAT ORDER BY t.IdIdioma) AS TituloPAT,
       c.Id AS IdCurso, c.Tipo AS TipoCurso, c.Titulo AS TituloCurso,
       u.Documento, u.Matricula, u.Nome, u.Email, u.Status AS StatusUsuario,
       e.Nome AS Empresa, cc.Nome AS CentroCusto, d.Nome AS Diretoria, un.Nome AS Unidade, pa.Nome AS Pais,
       u.Estado, u.Cidade, ca.Nome AS Cargo, nc.Nome AS Nivel, u.Sexo AS SexoUsuario, u.DataAdmissao AS Admissao,
       (SELECT TOP 1 o.Descricao FROM OrgaoResponsavelTraducao o WHERE o.IdOrgaoResponsavel = u.IdOrgaoResponsavel ORDER BY o.IdIdioma) AS OrgaoResponsavel
FROM LevantamentoNecessidade ln
INNER JOIN Usuario u ON u.Id = ln.IdUsuario
LEFT JOIN Curso c ON c.Id = ln.IdCurso
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
LEFT JOIN Unidade un ON un.Id = p.IdUnidade
LEFT JOIN Diretoria d ON d.Id = un.IdDiretoria
LEFT JOIN Cargo ca ON ca.Id = p.IdCargo
LEFT JOIN NivelCargo nc ON nc.Id = p.IdNivelCargo
LEFT JOIN Pais pa ON pa.Id = u.IdPais
ORDER BY ln.Id";

        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioLevantamentoNecessidade(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Opens its own connection from the read-only connection string, separate from the unit of
        /// work's session. It returns every survey, fully materialised, in survey id order.
        /// </summary>
        public List<RelatorioLevantamentoNecessidadeDTO> ObterDadosRelatorio(FiltroRelatorioLevantamentoNecessidadeDTO filtros)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // Dapper maps columns to properties by name, so each alias in the SQL must match a
                // property of the row type, including the two code columns that only the subclass
                // declares.
                return conexao.Query<LinhaLevantamentoNecessidade>(SqlDadosRelatorio)
                    .Select(linha =>
                    {
                        // Casting to the enum and calling ToString gives the member's name. A code
                        // that matches no member prints as the number itself, for example "7".
                        linha.Situacao = ((UsuarioStatus)linha.StatusUsuario).ToString();
                        // Sex is optional. A null code gives a null text rather than the name of
                        // the enum's zero member.
                        linha.Sexo = linha.SexoUsuario.HasValue ? ((Sexo)linha.SexoUsuario.Value).ToString() : null;
                        return (RelatorioLevantamentoNecessidadeDTO)linha;
                    })
                    .ToList();
            }
        }

        /// <summary>
        /// Row shape used only for this query. It adds the raw integer codes, read through the
        /// StatusUsuario and SexoUsuario aliases, so that the DTO's text fields can be filled in
        /// after mapping.
        /// </summary>
        private class LinhaLevantamentoNecessidade : RelatorioLevantamentoNecessidadeDTO
        {
            public int StatusUsuario { get; set; }
            public int? SexoUsuario { get; set; }
        }
    }
}
