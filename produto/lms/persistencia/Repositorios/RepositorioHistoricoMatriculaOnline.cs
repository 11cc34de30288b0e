/*
 * Takes a unit of work in its constructor and keeps it in a read-only field. It declares nothing
 * else and holds no other state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioHistoricoMatriculaOnline
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioHistoricoMatriculaOnline(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
