/*
 * Keeps a RepositorioTrilhaIndividualInscricaoAutomatica and an IUnidadeDeTrabalho, both received
 * through the constructor, in readonly fields. It mirrors ServicoTrilhaBaseInscricaoAutomatica
 * with the individual-path repository in place of the base one.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTrilhaIndividualInscricaoAutomatica
    {
        private readonly RepositorioTrilhaIndividualInscricaoAutomatica _repositorioTrilhaIndividualInscricaoAutomatica;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// Arguments are stored as given, with no null checks.
        /// </summary>
        public ServicoTrilhaIndividualInscricaoAutomatica(
            RepositorioTrilhaIndividualInscricaoAutomatica repositorioTrilhaIndividualInscricaoAutomatica,
            IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioTrilhaIndividualInscricaoAutomatica = repositorioTrilhaIndividualInscricaoAutomatica;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
