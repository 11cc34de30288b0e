/*
 * Stores the unit of work given to its constructor in a readonly field; the class has no query or
 * write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioQRCode
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioQRCode(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
