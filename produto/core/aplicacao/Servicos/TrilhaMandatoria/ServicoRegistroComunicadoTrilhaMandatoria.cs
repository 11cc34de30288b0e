/*
 * Keeps what the registering of mandatory-trail notices needs: its own repository, the e-mail
 * content repository from the lms persistence layer, and the unit of work, all passed in and
 * stored unchanged.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.core.aplicacao.Servicos.TrilhaMandatoria
{
    public class ServicoRegistroComunicadoTrilhaMandatoria
    {
        private readonly RepositorioRegistroComunicadoTrilhaMandatoria _repositorioRegistroComunicadoTrilhaMandatoria;
        private readonly RepositorioConteudoEmail _repositorioConteudoEmail;
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        /// <summary>
        /// ServicoConfiguracoesTrilhaMandatoria receives an instance of this class in its
        /// constructor, so the container must be able to build this class first.
        /// </summary>
        public ServicoRegistroComunicadoTrilhaMandatoria(
            RepositorioRegistroComunicadoTrilhaMandatoria repositorioRegistroComunicadoTrilhaMandatoria,
            RepositorioConteudoEmail repositorioConteudoEmail,
            IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _repositorioRegistroComunicadoTrilhaMandatoria = repositorioRegistroComunicadoTrilhaMandatoria;
            _repositorioConteudoEmail = repositorioConteudoEmail;
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
