/*
 * Holds what user-account operations need: the unit of work, the account, user, currency and
 * account-movement repositories, and the language service, all supplied through the constructor.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoUsuarioConta
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuarioConta _repositorioUsuarioConta;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioMoeda _repositorioMoeda;
        private readonly RepositorioUsuarioContaMovimentacao _repositorioUsuarioContaMovimentacao;
        private readonly IServicoIdioma _servicoIdioma;

        /// <summary>
        /// The account and user repositories arrive as interfaces, while the currency and movement
        /// repositories are concrete classes. Every argument is stored unchanged, without null
        /// checks, in a read-only field.
        /// </summary>
        public ServicoUsuarioConta(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioUsuarioConta repositorioUsuarioConta,
            IRepositorioUsuario repositorioUsuario,
            RepositorioMoeda repositorioMoeda,
            RepositorioUsuarioContaMovimentacao repositorioUsuarioContaMovimentacao,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuarioConta = repositorioUsuarioConta;
            _repositorioUsuario = repositorioUsuario;
            _repositorioMoeda = repositorioMoeda;
            _repositorioUsuarioContaMovimentacao = repositorioUsuarioContaMovimentacao;
            _servicoIdioma = servicoIdioma;
        }
    }
}
