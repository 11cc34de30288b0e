/*
 * Holds the unit of work received by its constructor in a readonly field and declares no query or
 * write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioRegraDePublicoAlvo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioRegraDePublicoAlvo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
