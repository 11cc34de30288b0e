/*
 * Holds the unit of work passed to its constructor in a readonly field; nothing else is declared.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilhaAvaliacaoPesquisa
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTrilhaAvaliacaoPesquisa(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
