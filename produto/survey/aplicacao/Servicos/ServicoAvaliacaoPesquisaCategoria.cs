/*
 * An application service that keeps a unit of work, two repositories, the audit service and the
 * language service in read-only fields set by its constructor. ServicoAvaliacaoPesquisa and
 * ServicoSurvey both take it as a dependency.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.survey.persistencia.Repositorios;

namespace br.ixvanor.produto.survey.aplicacao.Servicos
{
    public class ServicoAvaliacaoPesquisaCategoria
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioAvaliacaoPesquisaCategoria _repositorioAvaliacaoPesquisaCategoria;
        /// <summary>
        /// This repository type is also a constructor argument of
        /// RepositorioAvaliacaoPesquisaCategoria, so the service reaches it both directly and
        /// through that repository.
        /// </summary>
        private readonly RepositorioAvalPesquisaAvalCategoria _repositorioAvalPesquisaAvalCategoria;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IServicoIdioma _servicoIdioma;

        public ServicoAvaliacaoPesquisaCategoria(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioAvaliacaoPesquisaCategoria repositorioAvaliacaoPesquisaCategoria,
            RepositorioAvalPesquisaAvalCategoria repositorioAvalPesquisaAvalCategoria,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioAvaliacaoPesquisaCategoria = repositorioAvaliacaoPesquisaCategoria;
            _repositorioAvalPesquisaAvalCategoria = repositorioAvalPesquisaAvalCategoria;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _servicoIdioma = servicoIdioma;
        }
    }
}
