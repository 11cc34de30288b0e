/*
 * An instance carries only the unit of work handed to its constructor, kept in a read-only field
 * for the object's whole life.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioMediaUsuarioCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMediaUsuarioCurso(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
