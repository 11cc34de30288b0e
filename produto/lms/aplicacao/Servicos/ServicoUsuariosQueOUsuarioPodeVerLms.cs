using System;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoUsuariosQueOUsuarioPodeVerLms : IServicoUsuariosQueOUsuarioPodeVerLms
    {
        private readonly RepositorioUsuarioHierarquiaLMS _repositorioUsuarioHierarquiaLMS;
        private readonly IServicoUsuariosQueOUsuarioPodeVer _servicoUsuariosQueOUsuarioPodeVer;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public ServicoUsuariosQueOUsuarioPodeVerLms(
            RepositorioUsuarioHierarquiaLMS repositorioUsuarioHierarquiaLMS,
            IServicoUsuariosQueOUsuarioPodeVer servicoUsuariosQueOUsuarioPodeVer,
            IRepositorioUsuario repositorioUsuario)
        {
            _repositorioUsuarioHierarquiaLMS = repositorioUsuarioHierarquiaLMS;
            _servicoUsuariosQueOUsuarioPodeVer = servicoUsuariosQueOUsuarioPodeVer;
            _repositorioUsuario = repositorioUsuario;
        }

        /// <summary>
        /// The users the logged-in manager may see (only those of his companies when he is restricted
        /// to some), narrowed to the users to consider when the filter names them. Loaded at once:
        /// the reports join them with their records in memory.
        /// </summary>
        public IQueryable<IUsuario> ObterQueryDosUsuariosQueOGestorLogadoPodeVer(FiltrosRelatorioCursosDTO filtros)
        {
            var usuarios = _repositorioUsuario.ObterQueryUsuariosPermitidosRestricaoEPublicoAlvo(filtros.IdUsuarioLogado, null, null).ToList();
            var usuariosParaConsiderar = filtros.UsuariosParaConsiderar.ToList();
            if (usuariosParaConsiderar.Any())
            {
                usuarios = usuarios.Where(usuario => usuariosParaConsiderar.Contains(usuario.Id)).ToList();
            }
            return usuarios.AsQueryable();
        }
    }
}
