using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.survey.dominio.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioAvaliacaoPesquisaResposta : IRepositorioAvaliacaoPesquisaResposta
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAvaliacaoPesquisaResposta(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
