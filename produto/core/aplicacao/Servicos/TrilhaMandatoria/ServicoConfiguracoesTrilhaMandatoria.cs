using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto;
using br.ixvanor.produto.core.persistencia.Repositorios.Config;

namespace br.ixvanor.produto.core.aplicacao.Servicos.TrilhaMandatoria
{
    public class ServicoConfiguracoesTrilhaMandatoria : IServicoConfiguracoesTrilhaMandatoria
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConfiguracoesTrilhaMandatoria _repositorioConfiguracoesTrilhaMandatoria;
        private readonly ServicoAuditoriaSistema _servicoAuditoriaSistema;
        private readonly IRepositorioUsuario _repositorioUsuario;
        private readonly ServicoRegistroComunicadoTrilhaMandatoria _servicoRegistroComunicadoTrilhaMandatoria;
        private readonly IServicoIdioma _servicoIdioma;

        public ServicoConfiguracoesTrilhaMandatoria(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioConfiguracoesTrilhaMandatoria repositorioConfiguracoesTrilhaMandatoria,
            ServicoAuditoriaSistema servicoAuditoriaSistema,
            IRepositorioUsuario repositorioUsuario,
            ServicoRegistroComunicadoTrilhaMandatoria servicoRegistroComunicadoTrilhaMandatoria,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConfiguracoesTrilhaMandatoria = repositorioConfiguracoesTrilhaMandatoria;
            _servicoAuditoriaSistema = servicoAuditoriaSistema;
            _repositorioUsuario = repositorioUsuario;
            _servicoRegistroComunicadoTrilhaMandatoria = servicoRegistroComunicadoTrilhaMandatoria;
            _servicoIdioma = servicoIdioma;
        }

        /// <summary>
        /// The active configuration, or null when none is active.
        /// </summary>
        public IConfiguracoesTrilhaMandatoria ObterConfiguracaoAtiva()
        {
            return _repositorioConfiguracoesTrilhaMandatoria.ObterAtiva();
        }

        /// <summary>
        /// The tag as written in a title: its name between braces, e.g. {CARGO}.
        /// </summary>
        public string ObterModeloTag(eListaTagsSuportadas tag)
        {
            return "{" + tag + "}";
        }
    }
}
