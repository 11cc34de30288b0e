/*
 * Holds what ServicoRegistroComunicadoTrilha needs: the unit of work, its own record and operation
 * repositories, track repositories and two automatic-enrolment services. All of them arrive
 * through the constructor and are stored in readonly fields, and construction runs nothing beyond
 * those assignments.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// ServicoSubTrilha and ServicoTrilha both take an instance of this class in their
    /// constructors, so it must be built before either of them. Its own constructor asks for
    /// neither, so there is no cycle among these classes.
    /// </summary>
    public class ServicoRegistroComunicadoTrilha
    {
        private readonly RepositorioRegistroComunicadoTrilha _repositorioRegistroComunicadoTrilha;
        private readonly RepositorioRegistroComunicadoTrilhaOperacao _repositorioRegistroComunicadoTrilhaOperacao;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly RepositorioTrilhaSubTrilha _repositorioTrilhaSubTrilha;
        private readonly RepositorioTrilhaIndividual _repositorioTrilhaIndividual;
        /// <summary>
        /// ServicoTrilhaBaseInscricaoAutomatica and ServicoTrilhaIndividualInscricaoAutomatica are
        /// distinct concrete types. Each must be constructible on its own by whatever builds this
        /// class, and one cannot be passed in place of the other.
        /// </summary>
        private readonly ServicoTrilhaBaseInscricaoAutomatica _servicoTrilhaBaseInscricaoAutomatica;
        private readonly ServicoTrilhaIndividualInscricaoAutomatica _servicoTrilhaIndividualInscricaoAutomatica;
        private readonly RepositorioConteudoEmail _repositorioConteudoEmail;

        /// <summary>
        /// Assigns each argument to its field in parameter order without validation. A null
        /// argument is kept as null, and since the fields are readonly nothing can replace it
        /// later.
        /// </summary>
        public ServicoRegistroComunicadoTrilha(
            RepositorioRegistroComunicadoTrilha repositorioRegistroComunicadoTrilha,
            RepositorioRegistroComunicadoTrilhaOperacao repositorioRegistroComunicadoTrilhaOperacao,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioTrilha repositorioTrilha,
            RepositorioTrilhaSubTrilha repositorioTrilhaSubTrilha,
            RepositorioTrilhaIndividual repositorioTrilhaIndividual,
            ServicoTrilhaBaseInscricaoAutomatica servicoTrilhaBaseInscricaoAutomatica,
            ServicoTrilhaIndividualInscricaoAutomatica servicoTrilhaIndividualInscricaoAutomatica,
            RepositorioConteudoEmail repositorioConteudoEmail)
        {
            _repositorioRegistroComunicadoTrilha = repositorioRegistroComunicadoTrilha;
            _repositorioRegistroComunicadoTrilhaOperacao = repositorioRegistroComunicadoTrilhaOperacao;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioTrilha = repositorioTrilha;
            _repositorioTrilhaSubTrilha = repositorioTrilhaSubTrilha;
            _repositorioTrilhaIndividual = repositorioTrilhaIndividual;
            _servicoTrilhaBaseInscricaoAutomatica = servicoTrilhaBaseInscricaoAutomatica;
            _servicoTrilhaIndividualInscricaoAutomatica = servicoTrilhaIndividualInscricaoAutomatica;
            _repositorioConteudoEmail = repositorioConteudoEmail;
        }
    }
}
