/*
 * Returns dynamic rows for the given users, so their members bind only at run time.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioUsuarioConta
    {
        IEnumerable<dynamic> ObterUsuariosMilhas(List<IUsuario> usuarios);
    }
}
