/*
 * Keeps the unit of work given to its constructor in a readonly field; the class declares no query
 * or write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioHistoricoEmail
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioHistoricoEmail(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
