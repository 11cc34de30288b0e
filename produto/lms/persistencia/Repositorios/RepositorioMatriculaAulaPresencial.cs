/*
 * Stores the unit of work given at construction in a read-only field, the only state an instance
 * carries.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioMatriculaAulaPresencial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMatriculaAulaPresencial(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
