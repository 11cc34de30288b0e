/*
 * Keeps three repositories given at construction, the concrete RepositorioTrilhaIndividual and the
 * interfaces IRepositorioTrilha and IRepositorioUsuario, in readonly fields.
 * ServicoTrilhaIndividual holds these same three types, but unlike it this class takes no
 * IUnidadeDeTrabalho.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTrilhaUsuario
    {
        private readonly RepositorioTrilhaIndividual _repositorioTrilhaIndividual;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly IRepositorioUsuario _repositorioUsuario;

        /// <summary>
        /// Arguments are stored without null checks.
        /// </summary>
        public ServicoTrilhaUsuario(
            RepositorioTrilhaIndividual repositorioTrilhaIndividual,
            IRepositorioTrilha repositorioTrilha,
            IRepositorioUsuario repositorioUsuario)
        {
            _repositorioTrilhaIndividual = repositorioTrilhaIndividual;
            _repositorioTrilha = repositorioTrilha;
            _repositorioUsuario = repositorioUsuario;
        }
    }
}
