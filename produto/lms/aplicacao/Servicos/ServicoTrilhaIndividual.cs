/*
 * Gathers ten collaborators through the constructor and keeps each in a readonly field. They are
 * repositories for paths, individual paths and their items, sub-paths and users, plus a language
 * service, a unit of work and three sibling services of this namespace. Some repositories arrive
 * as interfaces and others as concrete classes, so only the interface-typed ones can be bound to a
 * different implementation.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTrilhaIndividual
    {
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioTrilha _repositorioTrilha;
        /// <summary>
        /// A concrete repository class, so whatever builds this service must supply exactly this
        /// type; the same holds for RepositorioSubTrilha and RepositorioTrilhaIndividualItem.
        /// </summary>
        private readonly RepositorioTrilhaIndividual _repositorioTrilhaIndividual;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly RepositorioSubTrilha _repositorioSubTrilha;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        /// <summary>
        /// Sibling services injected as concrete classes. ServicoUsuariosTrilha and
        /// ServicoTrilhaSubTrilha are defined alongside this one, and each holds its own
        /// repository. ServicoUsuariosTrilha also takes its own IUnidadeDeTrabalho.
        /// </summary>
        private readonly ServicoRegistroComunicadoTrilha _servicoRegistroComunicadoTrilha;
        private readonly ServicoUsuariosTrilha _servicoUsuariosTrilha;
        private readonly ServicoTrilhaSubTrilha _servicoTrilhaSubTrilha;
        private readonly RepositorioTrilhaIndividualItem _repositorioTrilhaIndividualItem;

        /// <summary>
        /// None of the ten arguments is checked for null, so a missing dependency is not reported
        /// here.
        /// </summary>
        public ServicoTrilhaIndividual(
            IServicoIdioma servicoIdioma,
            IRepositorioTrilha repositorioTrilha,
            RepositorioTrilhaIndividual repositorioTrilhaIndividual,
            IRepositorioUsuario repositorioUsuario,
            RepositorioSubTrilha repositorioSubTrilha,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            ServicoRegistroComunicadoTrilha servicoRegistroComunicadoTrilha,
            ServicoUsuariosTrilha servicoUsuariosTrilha,
            ServicoTrilhaSubTrilha servicoTrilhaSubTrilha,
            RepositorioTrilhaIndividualItem repositorioTrilhaIndividualItem)
        {
            _servicoIdioma = servicoIdioma;
            _repositorioTrilha = repositorioTrilha;
            _repositorioTrilhaIndividual = repositorioTrilhaIndividual;
            _repositorioUsuario = repositorioUsuario;
            _repositorioSubTrilha = repositorioSubTrilha;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoRegistroComunicadoTrilha = servicoRegistroComunicadoTrilha;
            _servicoUsuariosTrilha = servicoUsuariosTrilha;
            _servicoTrilhaSubTrilha = servicoTrilhaSubTrilha;
            _repositorioTrilhaIndividualItem = repositorioTrilhaIndividualItem;
        }
    }
}
