/*
 * Holds four dependencies received through the constructor: the unit of work,
 * RepositorioConfiguracoesHome, the target-audience repository and the audit service. No member
 * reads them, and ServicoCMS takes an instance of this class.
 */
using br.ixvanor.produto.cms.persistencia.Repositorios;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.aplicacao.Servicos
{
    public class ServicoConfiguracoesHome
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConfiguracoesHome _repositorioConfiguracoesHome;
        private readonly IRepositorioPublicoAlvo _repositorioPublicoAlvo;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;

        /// <summary>
        /// Stores the four arguments without checking them, so a null one surfaces only when a
        /// member later uses it.
        /// </summary>
        public ServicoConfiguracoesHome(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioConfiguracoesHome repositorioConfiguracoesHome,
            IRepositorioPublicoAlvo repositorioPublicoAlvo,
            ServicoAuditoriaSistema servicoAuditoriaSistema)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConfiguracoesHome = repositorioConfiguracoesHome;
            _repositorioPublicoAlvo = repositorioPublicoAlvo;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
        }
    }
}
