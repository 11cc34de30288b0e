/*
 * An application service that stores a unit of work and a RepositorioAvalPesqRespostaConsolidada
 * in read-only fields. ServicoAvaliacaoPesquisa receives it as a dependency, so this service must
 * be built before that one.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoAvalPesqRespostaConsolidada
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAvalPesqRespostaConsolidada _repositorioAvalPesqRespostaConsolidada;

        public ServicoAvalPesqRespostaConsolidada(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAvalPesqRespostaConsolidada repositorioAvalPesqRespostaConsolidada)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAvalPesqRespostaConsolidada = repositorioAvalPesqRespostaConsolidada;
        }
    }
}
