using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces
{
    public interface IServicoUsuariosQueOUsuarioPodeVerLms
    {
        /// <summary>
        /// The users that the logged-in manager of the filters may see in the course reports.
        /// </summary>
        IQueryable<IUsuario> ObterQueryDosUsuariosQueOGestorLogadoPodeVer(FiltrosRelatorioCursosDTO filtros);
    }
}
