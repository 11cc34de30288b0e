/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and holds it in a read-only
 * field for its lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioInstituicaoIdioma
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioInstituicaoIdioma(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
