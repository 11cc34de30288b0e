/*
 * Holds a unit of work, RepositorioHistoricoEmail, IRepositorioUsuario and ServicoConfiguracao.
 * Constructing it needs a ServicoConfiguracao, which in turn needs ServicoAuditoriaSistema, so
 * that whole chain must be resolvable; the constructor only stores the references.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoHistoricoEmail
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioHistoricoEmail _repositorioHistoricoEmail;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoConfiguracao _servicoConfiguracao;

        public ServicoHistoricoEmail(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioHistoricoEmail repositorioHistoricoEmail,
            IRepositorioUsuario repositorioUsuario,
            ServicoConfiguracao servicoConfiguracao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioHistoricoEmail = repositorioHistoricoEmail;
            _repositorioUsuario = repositorioUsuario;
            _servicoConfiguracao = servicoConfiguracao;
        }
    }
}
