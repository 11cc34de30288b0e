/*
 * Keeps the unit of work received at construction in a readonly field; the class declares no
 * queries or other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTurmaPresencialListaDeEspera
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTurmaPresencialListaDeEspera(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
