/*
 * Keeps seven collaborators, handed in through the constructor, in readonly fields and declares no
 * operations of its own.
 */
using br.ixvanor.produto.cms.aplicacao.Servicos;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.persistencia.Repositorios.Integracao;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoGap
    {
        /// <summary>
        /// RepositorioGap, RepositorioProcessoDeIntegracao and the services are concrete classes,
        /// while the unit of work and the language service are interfaces that any implementation
        /// can satisfy.
        /// </summary>
        private readonly RepositorioGap _repositorioGap;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly RepositorioProcessoDeIntegracao _repositorioProcessoDeIntegracao;
        private readonly ServicoUsuario _servicoUsuario;
        private readonly ServicoConteudoGap _servicoConteudoGap;
        private readonly IServicoIdioma _servicoIdioma;

        /// <summary>
        /// Assigns each argument to its field unchanged; no argument is checked, so a null stays
        /// null in the field. Being readonly, the fields can be set only here.
        /// </summary>
        public ServicoGap(
            RepositorioGap repositorioGap,
            IUnidadeDeTrabalho unidadeDeTrabalho,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            RepositorioProcessoDeIntegracao repositorioProcessoDeIntegracao,
            ServicoUsuario servicoUsuario,
            ServicoConteudoGap servicoConteudoGap,
            IServicoIdioma servicoIdioma)
        {
            _repositorioGap = repositorioGap;
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _repositorioProcessoDeIntegracao = repositorioProcessoDeIntegracao;
            _servicoUsuario = servicoUsuario;
            _servicoConteudoGap = servicoConteudoGap;
            _servicoIdioma = servicoIdioma;
        }
    }
}
