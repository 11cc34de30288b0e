/*
 * An application service that keeps the RepositorioCursoAvaliacaoPesquisa given at construction in
 * a read-only field.
 */
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoCursoAvaliacaoPesquisa
    {
        private readonly RepositorioCursoAvaliacaoPesquisa _repositorioCursoAvaliacaoPesquisa;

        public ServicoCursoAvaliacaoPesquisa(RepositorioCursoAvaliacaoPesquisa repositorioCursoAvaliacaoPesquisa)
        {
            _repositorioCursoAvaliacaoPesquisa = repositorioCursoAvaliacaoPesquisa;
        }
    }
}
