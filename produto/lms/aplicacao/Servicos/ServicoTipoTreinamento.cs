/*
 * Keeps a RepositorioTipoTreinamento and an IUnidadeDeTrabalho, both given to the constructor and
 * held in readonly fields, with no other state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTipoTreinamento
    {
        private readonly RepositorioTipoTreinamento _repositorioTipoTreinamento;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// Both arguments are stored as given, with no null checks.
        /// </summary>
        public ServicoTipoTreinamento(RepositorioTipoTreinamento repositorioTipoTreinamento, IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioTipoTreinamento = repositorioTipoTreinamento;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
