/*
 * Stores the unit of work given at construction in a read-only field. The class declares no other
 * members and holds no other state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioImportacaoUsuarioLog
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioImportacaoUsuarioLog(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
