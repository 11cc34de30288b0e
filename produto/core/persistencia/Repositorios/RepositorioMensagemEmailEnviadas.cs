/*
 * Stores the unit of work given to its constructor in a readonly field and declares no query or
 * write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioMensagemEmailEnviadas
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMensagemEmailEnviadas(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
