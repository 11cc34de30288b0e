/*
 * Reads and saves a user's participations in content versions through the NHibernate session. The
 * per-user content summary runs instead as raw SQL through Dapper on a separate read-only
 * connection.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Infra;
using br.ixvanor.produto.cms.dominio.Entidades;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.portifolio.dominio.DTO.Portfolio;
using Dapper;
using NHibernate.Linq;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConteudoAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConteudoAluno(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        /// <summary>
        /// Returns null when the user has no row for that version; without ordering, any one of
        /// several matching rows may come back.
        /// </summary>
        public ConteudoAluno ObterPorVersaoEUsuario(int idConteudoVersao, int idUsuario)
        {
            return _unidadeDeTrabalho.Sessao.Query<ConteudoAluno>().FirstOrDefault(x => x.IdConteudoVersao == idConteudoVersao && x.IdUsuario == idUsuario);
        }

        public void Salvar(ConteudoAluno participacao)
        {
            _unidadeDeTrabalho.Sessao.SaveOrUpdate(participacao);
        }

        /// <summary>
        /// The contents the user accessed (any version): how many times, and the situation of the
        /// latest access; ordered by title.
        /// </summary>
        public List<ConteudoExportacaoDTO> ObterConteudosDoUsuario(int idUsuario)
        {
            // Groups by content across all of its versions. Two accesses to version 1 and one to
            // version 2 of the same content give QuantidadeDeAcessos 3. StatusConteudo is the
            // situation of the user's latest row by Data, and when two rows share a date the
            // higher Id wins.
            const string sql = @"SELECT c.Titulo, c.Tipo, COUNT(*) AS QuantidadeDeAcessos,
       (SELECT TOP 1 a2.Situacao FROM ConteudoAluno a2 JOIN ConteudoVersao v2 ON v2.Id = a2.IdConteudoVersao
        WHERE v2.IdConteudo = c.Id AND a2.IdUsuario = @idUsuario ORDER BY a2.Data DESC, a2.Id DESC) AS StatusConteudo
FROM ConteudoAluno a
JOIN ConteudoVersao v ON v.Id = a.IdConteudoVersao
JOIN Conteudo c ON c.Id = v.IdConteudo
WHERE a.IdUsuario = @idUsuario
GROUP BY c.Id, c.Titulo, c.Tipo
ORDER BY c.Titulo";
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                return conexao.Query<ConteudoExportacaoDTO>(sql, new { idUsuario }).ToList();
            }
        }
    }
}
