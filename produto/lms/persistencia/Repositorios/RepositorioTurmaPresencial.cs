/*
 * Holds the unit of work given to its constructor in a readonly field and declares no other
 * members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTurmaPresencial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTurmaPresencial(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
