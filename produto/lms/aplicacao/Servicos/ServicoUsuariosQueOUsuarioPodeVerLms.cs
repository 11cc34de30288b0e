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

        public IQueryable<IUsuario> ObterQueryDosUsuariosQueOGestorLogadoPodeVer(FiltrosRelatorioCursosDTO filtros)
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }
    }
}
