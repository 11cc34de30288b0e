/*
 * An implementation of IRepositorioAvaliacaoPesquisa that stores the unit of work passed to its
 * constructor in a read-only field.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.survey.dominio.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioAvaliacaoPesquisa : IRepositorioAvaliacaoPesquisa
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAvaliacaoPesquisa(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
