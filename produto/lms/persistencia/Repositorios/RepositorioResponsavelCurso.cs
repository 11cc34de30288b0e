/*
 * Stores the injected unit of work in a readonly field; the class declares no other members or
 * queries.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioResponsavelCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioResponsavelCurso(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
