/*
 * Its one piece of state is the unit of work passed in at construction, held in a field that
 * cannot be reassigned.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioPATLevantamentoNecessidade
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPATLevantamentoNecessidade(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
