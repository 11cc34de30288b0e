/*
 * Pairs a RepositorioTreinamentoSegurancaTrabalho with an IUnidadeDeTrabalho, both received
 * through the constructor and kept in readonly fields.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTreinamentoSegurancaTrabalho
    {
        private readonly RepositorioTreinamentoSegurancaTrabalho _repositorioTreinamentoSegurancaTrabalho;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// Both arguments are stored as given, without null checks, and the readonly fields make
        /// this the only place they can be set.
        /// </summary>
        public ServicoTreinamentoSegurancaTrabalho(
            RepositorioTreinamentoSegurancaTrabalho repositorioTreinamentoSegurancaTrabalho,
            IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioTreinamentoSegurancaTrabalho = repositorioTreinamentoSegurancaTrabalho;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
