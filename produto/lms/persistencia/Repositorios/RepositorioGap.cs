/*
 * Stores the unit of work given to its constructor in a read-only field and declares no other
 * members or state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioGap
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioGap(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
