/*
 * Pairs a unit of work and IRepositorioConfiguracao with ServicoAuditoriaSistema.
 * ServicoHistoricoEmail depends on this class, so constructing ServicoHistoricoEmail runs through
 * here down to ServicoAuditoriaSistema.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoConfiguracao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;

        public ServicoConfiguracao(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IRepositorioConfiguracao repositorioConfiguracao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _repositorioConfiguracao = repositorioConfiguracao;
        }
    }
}
