/*
 * Gathers eight dependencies: RepositorioEmpresa, ServicoImagem, the language service, a unit of
 * work, ServicoIntegracaoHistorico, IRepositorioUsuario, ServicoAuditoriaSistema and
 * RepositorioTemaLayout. The constructor assigns each to a readonly field and does nothing else.
 */
using br.ixvanor.produto.core.aplicacao.Servicos.Integracao;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.infra.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.Personalizacoes;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoEmpresa
    {
        private readonly RepositorioEmpresa _repositorioEmpresa;
        private readonly ServicoImagem _servicoImagem;
        /// <summary>
        /// IServicoIdioma is implemented by ServicoIdioma, which reads languages from
        /// IRepositorioIdioma.
        /// </summary>
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// Built from RepositorioIntegracaoHistorico, so that repository must also be available
        /// when this class is constructed.
        /// </summary>
        private readonly ServicoIntegracaoHistorico _servicoIntegracaoHistorico;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        /// <summary>
        /// The same repository type that ServicoTemaLayout wraps, taken here directly rather than
        /// through that service.
        /// </summary>
        private readonly RepositorioTemaLayout _repositorioTemaLayout;

        public ServicoEmpresa(
            RepositorioEmpresa repositorioEmpresa,
            ServicoImagem servicoImagem,
            IServicoIdioma servicoIdioma,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            ServicoIntegracaoHistorico servicoIntegracaoHistorico,
            IRepositorioUsuario repositorioUsuario,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            RepositorioTemaLayout repositorioTemaLayout)
        {
            _repositorioEmpresa = repositorioEmpresa;
            _servicoImagem = servicoImagem;
            _servicoIdioma = servicoIdioma;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoIntegracaoHistorico = servicoIntegracaoHistorico;
            _repositorioUsuario = repositorioUsuario;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _repositorioTemaLayout = repositorioTemaLayout;
        }
    }
}
