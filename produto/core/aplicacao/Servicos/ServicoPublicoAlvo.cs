/*
 * Holds a unit of work, IRepositorioPublicoAlvo and RepositorioRegraDePublicoAlvo.
 * ServicoGrupoUsuario takes this service as a dependency alongside its own
 * IRepositorioPublicoAlvo; the constructor only stores the references.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoPublicoAlvo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly RepositorioRegraDePublicoAlvo _repositorioRegraDePublicoAlvo;

        public ServicoPublicoAlvo(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            RepositorioRegraDePublicoAlvo repositorioRegraDePublicoAlvo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _repositorioRegraDePublicoAlvo = repositorioRegraDePublicoAlvo;
        }
    }
}
