/*
 * Keeps the unit of work given to its constructor in a read-only field and declares no other
 * members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoCusto
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCursoCusto(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
