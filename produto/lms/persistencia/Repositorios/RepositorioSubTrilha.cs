/*
 * Holds the injected unit of work in a readonly field and declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioSubTrilha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioSubTrilha(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
