/*
 * Receives a unit of work through its constructor and keeps it in a read-only field, with no other
 * members or state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioHistoricoImportacaoCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioHistoricoImportacaoCurso(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
