/*
 * Stores the unit of work received by its constructor in a readonly field and declares no queries
 * or other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTreinamentoSegurancaTrabalho
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTreinamentoSegurancaTrabalho(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
