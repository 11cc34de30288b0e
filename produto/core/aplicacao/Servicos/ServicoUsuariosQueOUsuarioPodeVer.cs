/*
 * Builds the query of users a logged-in user may see. It is limited by the companies that user is
 * restricted to and optionally by a text filter, and the result is an IQueryable that callers can
 * keep composing.
 */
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
            // A user restricted to some companies sees only their users; any other user sees all. The
            // text filter, when given, narrows them by name or login.
            var idsEmpresas = _repositorioUsuario.ObterIdsDasEmpresasRestritasDoUsuario(idUsuarioLogado).ToList();
            // When a restriction exists, users with no position never match. For example, a user
            // restricted to companies 3 and 7 cannot see a user whose position is at company 5,
            // nor one with no position.
            var usuarios = _repositorioUsuario.ObterTodosOndeLazy(usuario => !idsEmpresas.Any() || (usuario.Posicao != null && idsEmpresas.Contains(usuario.Posicao.Empresa.Id)));
            if (!string.IsNullOrWhiteSpace(filtro))
            {
                // Where only adds a condition to the query. A blank or whitespace-only filter adds
                // nothing.
                usuarios = usuarios.Where(usuario => usuario.Nome.Contains(filtro) || usuario.Login.Contains(filtro));
            }
            return usuarios;
        }
    }
}
