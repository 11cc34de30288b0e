/*
 * Stores the injected unit of work in a readonly field, with no queries or other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilhaCusto
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTrilhaCusto(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
