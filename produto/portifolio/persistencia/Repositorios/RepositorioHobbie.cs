/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and keeps it in a read-only
 * field.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioHobbie
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioHobbie(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
