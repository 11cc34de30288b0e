/*
 * Contract returning a composable IQueryable of users for a logged-in user's id and a filter
 * string.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Interfaces
{
    public interface IServicoUsuariosQueOUsuarioPodeVer
    {
        IQueryable<IUsuario> ObterQueryDosUsuariosQueOUsuarioLogadoPodeVer(int idUsuarioLogado, string filtro);
    }
}
