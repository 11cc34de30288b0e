/*
 * Holds the unit of work given to its constructor in a readonly field and declares nothing else.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioResponsavelTrilha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioResponsavelTrilha(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
