/*
 * Builds the content history report with one SQL query run through Dapper on a read-only
 * connection, outside the NHibernate unit of work. Each participation row carries its content,
 * version, user and position details.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.cms.dominio.Repositorios;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using Dapper;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioArquivo : IRepositorioArquivo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConteudo _repositorioConteudo;

        public RepositorioArquivo(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioConteudo repositorioConteudo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConteudo = repositorioConteudo;
        }

        /// <summary>
        /// One row per participation of a user in a version of a content, up to the filter's end
        /// date (every participation when it has none).
        /// </summary>
        public IEnumerable<RelatorioHistoricoCMSDTO> ObterDadosDoRelatorio(FiltrosRelatorioHistoricoCmsDTO filtros)
        {
            // The inner joins drop any participation whose version, content or user row is
            // missing. The left joins keep users without a position, leaving company, cost centre,
            // unit and job title null. Sexo 0 becomes Masculino, 1 becomes Feminino, and anything
            // else null. A null DataFim keeps every row; otherwise only rows dated on or before it
            // are kept, inclusive.
            const string sql = @"SELECT c.Id AS IdConteudo, c.Titulo, c.Origem, c.CategoriaUnica, c.IdentificadorCliente, c.CargaHoraria,
       v.Versao, v.DataVersao, c.DataUltimaAtualizacao, c.Status, u.Documento, u.Matricula, u.Nome AS NomeCompleto, u.Email,
       a.Situacao, e.Nome AS Empresa, cc.Nome AS CentroCusto, un.Nome AS Unidade, cg.Nome AS Cargo,
       CASE u.Sexo WHEN 0 THEN 'Masculino' WHEN 1 THEN 'Feminino' ELSE NULL END AS Sexo, u.DataAdmissao
FROM ConteudoAluno a
JOIN ConteudoVersao v ON v.Id = a.IdConteudoVersao
JOIN Conteudo c ON c.Id = v.IdConteudo
JOIN Usuario u ON u.Id = a.IdUsuario
LEFT JOIN Posicao p ON p.Id = u.IdPosicao
LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
LEFT JOIN Unidade un ON un.Id = p.IdUnidade
LEFT JOIN Cargo cg ON cg.Id = p.IdCargo
WHERE @DataFim IS NULL OR a.Data <= @DataFim
ORDER BY c.Titulo, v.Versao, u.Nome";
            // A fresh connection per call, from the read-only connection string; Dapper opens it
            // and the using block closes it.
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // ToList materialises all rows before the connection is disposed. The anonymous
                // object's DataFim property supplies @DataFim by matching name.
                return conexao.Query<RelatorioHistoricoCMSDTO>(sql, new { filtros.DataFim }).ToList();
            }
        }
    }
}
