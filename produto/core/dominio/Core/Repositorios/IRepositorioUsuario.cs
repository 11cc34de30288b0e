/*
 * Reads users and what a logged-in user may see: one user by id, filtered deferred queries, the
 * users or user ids allowed under that login's restrictions and target profiles, access groups per
 * user id, and a user's restricted company ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioUsuario
    {
        IUsuario ObterPorId(int id);
        IQueryable<Usuario> ObterTodosOndeLazy(Expression<Func<Usuario, bool>> condicao);
        IQueryable<IUsuario> ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo(int idUsuarioLogado, string status, List<int> idsPerfisAlvo);
        /// <summary>
        /// This variant returns report DTOs and takes the company restriction flag, the filters and
        /// the company ids explicitly.
        /// </summary>
        IQueryable<UsuarioRelatorioDTO> ObterQueryUsuariosPermitidosRestricaoEPublicoAlvoDapper(int idUsuarioLogado, bool possuiRestricaoEmpresa,
            FiltrosRelatorioBaseUsuariosDTO filtros, IEnumerable<int> idsEmpresas, List<int> idsPerfisAlvo);
        List<ConsultaUsuarioGruposDeAcessoDTO> ObtenhaGruposDeAcessoTratadoDosUsuarios(List<int> idsUsuario);
        IQueryable<int> ObterQueryIdUsuariosPermitidosRestricao(int idUsuarioLogado);
        IEnumerable<int> ObterIdsDasEmpresasRestritasDoUsuario(int idUsuario);
    }
}
