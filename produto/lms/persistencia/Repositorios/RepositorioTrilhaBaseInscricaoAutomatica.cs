/*
 * Keeps the unit of work received through its constructor in a readonly field and declares no
 * other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilhaBaseInscricaoAutomatica
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTrilhaBaseInscricaoAutomatica(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
