/*
 * Serves plan data in two ways. A single plan is loaded as an entity through the unit of work's
 * session. The planned-versus-realised report bypasses that session and runs a grouped SQL query
 * through Dapper on a read-only connection. The report query starts from the plan's items and
 * left-joins their enrolments, so an item with no enrolments still appears, with every count at
 * zero.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.dominio.DTO.PAT;
using br.ixvanor.produto.lms.dominio.Entidades;
using br.ixvanor.produto.lms.dominio.Repositorios;
using Dapper;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioPAT : IRepositorioPAT
    {
        /// <summary>
        /// One row per planned item of the plan with its course and what was realised through it:
        /// every enrolment counts as enrolled, and each is concluded, failed or else pending.
        /// </summary>
        private const string SqlPrevistoRealizado = @"
SELECT l.Id AS IdPATLNT, l.Titulo AS TituloPATLNT, l.Categoria, l.TipoInstrucao, l.TreinamentoLegal,
       c.Id AS IdCurso, c.Tipo AS TipoCurso, c.Titulo AS TituloCurso,
       COUNT(i.Id) AS TotalInscritos,
       SUM(CASE WHEN i.Id IS NOT NULL AND i.Status <> @concluido AND i.Status <> @reprovado THEN 1 ELSE 0 END) AS TotalPendentes,
       SUM(CASE WHEN i.Status = @concluido THEN 1 ELSE 0 END) AS TotalComcluidos,
       SUM(CASE WHEN i.Status = @reprovado THEN 1 ELSE 0 END) AS TotalReprovados
FROM PATLNT l
INNER JOIN Curso c ON c.Id = l.IdCurso
LEFT JOIN CursosPatLevantamento i ON i.IdPATLNT = l.Id
WHERE l.IdPAT = @idPAT
GROUP BY l.Id, l.Titulo, l.Categoria, l.TipoInstrucao, l.TreinamentoLegal, c.Id, c.Tipo, c.Titulo
ORDER BY l.Id";

        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPAT(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Loads the plan entity by primary key through the unit of work's session and returns it
        /// as IPAT.
        /// </summary>
        public IPAT ObterPorId(int id)
        {
            return _unidadeDeTrabalho.Sessao.Get<PAT>(id);
        }

        public IEnumerable<RelatorioPrevistoRealizadoDTO> GerarDadosRelatorioPrevistoRealizado(FiltroRelatorioPrevistoRealizadoDTO filtros)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The status codes come from CursoUsuarioStatus as parameters, so the SQL holds no
                // literal numbers. Each enrolment adds one to the enrolled total. It counts as
                // concluded or failed when its status matches, and as pending otherwise. For
                // example, one concluded, one failed and one in another status give 3 enrolled, 1
                // pending, 1 concluded and 1 failed. An enrolment with a null status counts only
                // as enrolled. Dapper's default buffered query reads all rows before the
                // connection is disposed.
                return conexao.Query<RelatorioPrevistoRealizadoDTO>(SqlPrevistoRealizado, new
                {
                    idPAT = filtros.IdPAT,
                    concluido = (int)CursoUsuarioStatus.Concluido,
                    reprovado = (int)CursoUsuarioStatus.Reprovado
                });
            }
        }
    }
}
