/*
 * Holds the unit of work supplied to its constructor in a read-only field and declares no other
 * members or state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioImportacaoUsuarioCurso
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioImportacaoUsuarioCurso(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
