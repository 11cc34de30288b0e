/*
 * Stores the unit of work passed to its constructor in a readonly field; no queries or other
 * members follow.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioSolicitacaoTreinamento
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioSolicitacaoTreinamento(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
