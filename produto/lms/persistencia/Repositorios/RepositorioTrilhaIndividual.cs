/*
 * Holds the unit of work and a RepositorioTrilhaSubTrilha instance, both injected through its
 * constructor, in readonly fields. The class declares nothing else.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilhaIndividual
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioTrilhaSubTrilha _repositorioTrilhaSubTrilha;

        public RepositorioTrilhaIndividual(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioTrilhaSubTrilha repositorioTrilhaSubTrilha)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioTrilhaSubTrilha = repositorioTrilhaSubTrilha;
        }
    }
}
