/*
 * Holds the collaborators of ServicoSubTrilha: the unit of work, repositories such as
 * RepositorioSubTrilha, IRepositorioTrilha and RepositorioTrilhaSubTrilha, and services such as
 * ServicoTrilhaSubTrilha, ServicoTrilhaIndividual and ServicoRegistroComunicadoTrilha. Everything
 * arrives through the constructor and is kept in readonly fields, and no logic runs when an
 * instance is built.
 */
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// ServicoRegistroComunicadoTrilha, ServicoTrilhaIndividual and the other concrete services it
    /// takes must all be built first. Whether they share one IUnidadeDeTrabalho instance with this
    /// class is decided by whoever constructs them; nothing here links them.
    /// </summary>
    public class ServicoSubTrilha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioSubTrilha _repositorioSubTrilha;
        private readonly IRepositorioIdioma _repositorioIdioma;
        private readonly RepositorioCompetencia _repositorioCompetencia;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioTrilha _repositorioTrilha;
        private readonly ServicoTrilhaSubTrilha _servicoTrilhaSubTrilha;
        private readonly ServicoTrilhaIndividual _servicoTrilhaIndividual;
        private readonly RepositorioTrilhaSubTrilha _repositorioTrilhaSubTrilha;
        /// <summary>
        /// ServicoTrilha also takes this same type, so both services hold a reference to one
        /// ServicoRegistroComunicadoTrilha only if the caller passes the same instance to each.
        /// </summary>
        private readonly ServicoRegistroComunicadoTrilha _servicoRegistroComunicadoTrilha;
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoConfiguracao _servicoConfiguracao;

        /// <summary>
        /// Stores the thirteen arguments unchecked, so a null argument stays null. The readonly
        /// fields cannot be reassigned after this point.
        /// </summary>
        public ServicoSubTrilha(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioSubTrilha repositorioSubTrilha,
            IRepositorioIdioma repositorioIdioma,
            RepositorioCompetencia repositorioCompetencia,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IServicoIdioma servicoIdioma,
            IRepositorioTrilha repositorioTrilha,
            ServicoTrilhaSubTrilha servicoTrilhaSubTrilha,
            ServicoTrilhaIndividual servicoTrilhaIndividual,
            RepositorioTrilhaSubTrilha repositorioTrilhaSubTrilha,
            ServicoRegistroComunicadoTrilha servicoRegistroComunicadoTrilha,
            ServicoUsuario servicoUsuario,
            ServicoConfiguracao servicoConfiguracao)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioSubTrilha = repositorioSubTrilha;
            _repositorioIdioma = repositorioIdioma;
            _repositorioCompetencia = repositorioCompetencia;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _servicoIdioma = servicoIdioma;
            _repositorioTrilha = repositorioTrilha;
            _servicoTrilhaSubTrilha = servicoTrilhaSubTrilha;
            _servicoTrilhaIndividual = servicoTrilhaIndividual;
            _repositorioTrilhaSubTrilha = repositorioTrilhaSubTrilha;
            _servicoRegistroComunicadoTrilha = servicoRegistroComunicadoTrilha;
            _servicoUsuario = servicoUsuario;
            _servicoConfiguracao = servicoConfiguracao;
        }
    }
}
