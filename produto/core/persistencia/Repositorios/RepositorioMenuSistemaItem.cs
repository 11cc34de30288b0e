/*
 * Holds the unit of work passed in through its constructor in a readonly field; the class has no
 * query or write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioMenuSistemaItem
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMenuSistemaItem(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
