/*
 * A repository that keeps a unit of work and a RepositorioAvalPesquisaAvalCategoria in read-only
 * fields set by its constructor. Building it therefore requires that other repository to exist
 * first.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioAvaliacaoPesquisaCategoria
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAvalPesquisaAvalCategoria _repositorioAvalPesquisaAvalCategoria;

        public RepositorioAvaliacaoPesquisaCategoria(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAvalPesquisaAvalCategoria repositorioAvalPesquisaAvalCategoria)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAvalPesquisaAvalCategoria = repositorioAvalPesquisaAvalCategoria;
        }
    }
}
