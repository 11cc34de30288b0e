/*
 * Holds a unit of work, IRepositorioUsuario, ServicoAuditoriaSistema and
 * RepositorioConfiguracoesQRCode. ServicoQRCode takes this service as a dependency, so it is built
 * before ServicoQRCode; the constructor stores the four references as given, with no null checks
 * or other work.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.Config;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoConfiguracoesQRCode
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly RepositorioConfiguracoesQRCode _repositorioConfiguracoesQRCode;

        public ServicoConfiguracoesQRCode(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioUsuario repositorioUsuario,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            RepositorioConfiguracoesQRCode repositorioConfiguracoesQRCode)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuario = repositorioUsuario;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _repositorioConfiguracoesQRCode = repositorioConfiguracoesQRCode;
        }
    }
}
