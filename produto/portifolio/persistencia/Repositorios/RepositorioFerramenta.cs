/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and holds it in a read-only
 * field afterwards.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioFerramenta
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioFerramenta(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
