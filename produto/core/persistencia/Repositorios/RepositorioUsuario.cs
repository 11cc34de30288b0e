/*
 * Builds user queries for screens and reports along two data paths. Entity queries run through
 * NHibernate on the unit of work's session. Restrictions, target audiences, report rows and access
 * groups are read with Dapper over a new SqlConnection per call, using the connection string from
 * ObterConnectionStringSomenteLeitura. The Dapper path feeds the entity path:
 * ObterIdsDasEmpresasRestritasDoUsuario supplies the company ids that narrow the user query. Every
 * Dapper result is materialised before its connection is disposed, so the lists and IQueryables
 * returned here no longer need that connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Infra;
using Dapper;
using NHibernate.Linq;
using System.Data.SqlClient;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioUsuario : IRepositorioUsuario
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        public RepositorioUsuario(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        public IUsuario ObterPorId(int id)
        {
            // Session.Get returns null for an unknown id.
            return _unidadeDeTrabalho.Sessao.Get<Usuario>(id);
        }

        public IQueryable<Usuario> ObterTodosOndeLazy(Expression<Func<Usuario, bool>> condicao)
        {
            // The query stays deferred, and the condition becomes SQL only when the caller
            // enumerates it.
            return _unidadeDeTrabalho.Sessao.Query<Usuario>().Where(condicao);
        }

        public IQueryable<IUsuario> ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo(int idUsuarioLogado, string status, List<int> idsPerfisAlvo)
        {
            // Restricted users see only the users of their companies; a target audience filter keeps
            // the users now (open period) in one of the given audiences.
            var idsEmpresas = ObterIdsDasEmpresasRestritasDoUsuario(idUsuarioLogado).ToList();
            // The query starts unfiltered. Each block below adds a Where, and nothing runs until
            // the caller enumerates.
            IQueryable<Usuario> usuarios = _unidadeDeTrabalho.Sessao.Query<Usuario>();
            if (idsEmpresas.Any())
            {
                // When restrictions apply, users with no Posicao are excluded. The local id list
                // becomes an IN list when the query runs. For example, companies [3, 7] keep only
                // users whose position belongs to company 3 or 7.
                usuarios = usuarios.Where(usuario => usuario.Posicao != null && idsEmpresas.Contains(usuario.Posicao.Empresa.Id));
            }
            // A null or empty audience list means no audience filter at all, not an empty result.
            if (idsPerfisAlvo != null && idsPerfisAlvo.Any())
            {
                List<int> idsUsuarios;
                using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
                {
                    // DataFinal IS NULL keeps only memberships that are still open. A user in two
                    // of the given audiences appears twice in this list, and the Contains test
                    // below is unaffected by that.
                    idsUsuarios = conexao.Query<int>("SELECT IdUsuario FROM UsuarioHistoricoPublicoAlvo WHERE DataFinal IS NULL AND IdPublicoAlvo IN @idsPerfisAlvo", new { idsPerfisAlvo }).ToList();
                }
                // If no open membership matched, idsUsuarios is empty and the query returns no
                // users.
                usuarios = usuarios.Where(usuario => idsUsuarios.Contains(usuario.Id));
            }
            return usuarios;
        }

        public IQueryable<UsuarioRelatorioDTO> ObterQueryUsuariosPermitidosRestricaoEPublicoAlvoDapper(int idUsuarioLogado, bool possuiRestricaoEmpresa, FiltrosRelatorioBaseUsuariosDTO filtros, IEnumerable<int> idsEmpresas, List<int> idsPerfisAlvo)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // The INNER JOIN on Posicao drops users with no position. The other joins are
                // LEFT, so a missing company, department or cargo id comes back as 0 through
                // COALESCE while its name stays null.
                return conexao.Query<UsuarioRelatorioDTO>(@"SELECT u.Id AS IdUsuario, COALESCE(e.Id, 0) AS IdEmpresa, e.Nome AS Empresa,
                        COALESCE(d.Id, 0) AS IdDepartamento, d.Nome AS Departamento, COALESCE(c.Id, 0) AS IdCargo, c.Nome AS Cargo,
                        cc.Id AS IdCentroCusto, cc.Nome AS CentroCusto
                    FROM Usuario u
                    INNER JOIN Posicao p ON p.Id = u.IdPosicao
                    LEFT JOIN Empresa e ON e.Id = p.IdEmpresa
                    LEFT JOIN Departamento d ON d.Id = p.IdDepartamento
                    LEFT JOIN Cargo c ON c.Id = p.IdCargo
                    LEFT JOIN CentroCusto cc ON cc.Id = p.IdCentroCusto
                    WHERE (@possuiRestricaoEmpresa = 0 OR p.IdEmpresa IN @idsEmpresas)",
                    new { possuiRestricaoEmpresa, idsEmpresas = (idsEmpresas ?? new int[0]).ToList() }).AsQueryable();
            }
        }

        public List<ConsultaUsuarioGruposDeAcessoDTO> ObtenhaGruposDeAcessoTratadoDosUsuarios(List<int> idsUsuario)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // ORDER BY g.Nome fixes the order inside each user's joined string, because
                // GroupBy keeps the source order within each group. For example, rows (5, Admin)
                // and (5, Sales) give IdUsuario 5 with GruposDeAcesso "Admin, Sales". Users with
                // no group get no entry.
                return conexao.Query(@"SELECT ug.IdUsuario, g.Nome FROM UsuarioGrupoDeAcesso ug
                        INNER JOIN GrupoDeAcesso g ON g.Id = ug.IdGrupoDeAcesso
                        WHERE ug.IdUsuario IN @idsUsuario ORDER BY g.Nome", new { idsUsuario })
                    .GroupBy(grupo => (int)grupo.IdUsuario)
                    .Select(grupos => new ConsultaUsuarioGruposDeAcessoDTO { IdUsuario = grupos.Key, GruposDeAcesso = string.Join(", ", grupos.Select(grupo => (string)grupo.Nome)) })
                    .ToList();
            }
        }

        public IQueryable<int> ObterQueryIdUsuariosPermitidosRestricao(int idUsuarioLogado)
        {
            var usuario = _unidadeDeTrabalho.Sessao.Get<Usuario>(idUsuarioLogado);
            // An unknown user yields an empty list instead of null. The ids are copied into a list
            // before wrapping, so callers get an in-memory IQueryable.
            return (usuario?.IdsUsuariosPermitidosPorPublico.ToList() ?? new List<int>()).AsQueryable();
        }

        public IEnumerable<int> ObterIdsDasEmpresasRestritasDoUsuario(int idUsuario)
        {
            using (var conexao = new SqlConnection(Configuracoes.ObterConnectionStringSomenteLeitura()))
            {
                // An empty result means the user has no company restriction, and
                // ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo then lets every company
                // through.
                return conexao.Query<int>("SELECT IdEmpresa FROM UsuarioRestricaoEmpresa WHERE IdUsuario = @idUsuario", new { idUsuario }).ToList();
            }
        }
    }
}
