using System;
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoUsuariosQueOUsuarioPodeVer : IServicoUsuariosQueOUsuarioPodeVer
    {
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;

        public ServicoUsuariosQueOUsuarioPodeVer(IRepositorioUsuario repositorioUsuario, IRepositorioPublicoAlvo repositorioPublicoAlvo)
        {
            _repositorioUsuario = repositorioUsuario;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
        }

        public IQueryable<IUsuario> ObterQueryDosUsuariosQueOUsuarioLogadoPodeVer(int idUsuarioLogado, string filtro)
        {
            throw new NotImplementedException("Reports: RelatorioBaseUsuarios, RelatorioDelegacao, ResgateCupons (J3, J4, J17)");
        }
    }
}
