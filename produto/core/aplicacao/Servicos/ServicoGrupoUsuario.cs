/*
 * Brings together ten injected dependencies: a unit of work, RepositorioEmpresa,
 * RepositorioAreaSistema, RepositorioGrupoAcesso, IRepositorioIdioma, IRepositorioUsuario,
 * IRepositorioPublicoAlvo, RepositorioMenuSistemaItem, ServicoPublicoAlvo and
 * ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema. The constructor assigns each to a readonly
 * field and does no other work.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoGrupoUsuario
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioEmpresa _repositorioEmpresa;
        private readonly RepositorioAreaSistema _repositorioAreaSistema;
        private readonly RepositorioGrupoAcesso _repositorioGrupoAcesso;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;
        /// <summary>
        /// This repository type is held both here and inside ServicoPublicoAlvo, which also takes
        /// it.
        /// </summary>
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly RepositorioMenuSistemaItem _repositorioMenuSistemaItem;
        /// <summary>
        /// Needs its own unit of work, IRepositorioPublicoAlvo and RepositorioRegraDePublicoAlvo to
        /// be built.
        /// </summary>
        private readonly ServicoPublicoAlvo _servicoPublicoAlvo;
        /// <summary>
        /// Built from IRepositorioUsuario and RepositorioGrupoAcesso, the same two repository types
        /// this class also takes directly.
        /// </summary>
        private readonly ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;

        public ServicoGrupoUsuario(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioEmpresa repositorioEmpresa,
            RepositorioAreaSistema repositorioAreaSistema,
            RepositorioGrupoAcesso repositorioGrupoAcesso,
            IRepositorioIdioma repositorioIdioma,
            IRepositorioUsuario repositorioUsuario,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            RepositorioMenuSistemaItem repositorioMenuSistemaItem,
            ServicoPublicoAlvo servicoPublicoAlvo,
            ServicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioEmpresa = repositorioEmpresa;
            _repositorioAreaSistema = repositorioAreaSistema;
            _repositorioGrupoAcesso = repositorioGrupoAcesso;
            _repositorioIdioma = repositorioIdioma;
            _repositorioUsuario = repositorioUsuario;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _repositorioMenuSistemaItem = repositorioMenuSistemaItem;
            _servicoPublicoAlvo = servicoPublicoAlvo;
            _servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema = servicoDeConsultaDoAcessoDoUsuarioAUmaAreaDoSistema;
        }
    }
}
