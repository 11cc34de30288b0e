/*
 * Holds IRepositorioUsuario and RepositorioGrupoAcesso, both injected; ServicoGrupoUsuario takes
 * this service as one of its ten dependencies, so it must be built first.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema
    {
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioGrupoAcesso _repositorioGrupoAcesso;

        public ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema(
            IRepositorioUsuario repositorioUsuario,
            RepositorioGrupoAcesso repositorioGrupoAcesso)
        {
            _repositorioUsuario = repositorioUsuario;
            _repositorioGrupoAcesso = repositorioGrupoAcesso;
        }
    }
}
