/*
 * Reads the mandatory-trail configuration for display and formats the tags used in its titles. The
 * language service supplies both the default language and the full list of languages that the
 * configuration's translations are checked against.
 */
using System.Linq;
using br.ixvanor.produto.core.aplicacao.Servicos;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.ConfiguracoesProduto;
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
        /// The active configuration, or null when none is active. A language it has no title in gets the
        /// title of the platform's default language (a copy that is never saved).
        /// </summary>
        public IConfiguracoesTrilhaMandatoria ObterConfiguracaoAtiva()
        {
            // ObterIdiomaPadrao is called even when nothing is active. With no active
            // configuration padrao is null, and null is returned.
            var ativa = _repositorioConfiguracoesTrilhaMandatoria.ObterAtiva();
            var idIdiomaPadrao = _servicoIdioma.ObterIdiomaPadrao().Id;
            var padrao = ativa?.Traducoes.FirstOrDefault(traducao => traducao.Idioma.Id == idIdiomaPadrao);
            // Also reached when a configuration exists but has no default-language translation; it
            // is then returned as stored, with any gaps left.
            if (padrao == null)
                return ativa;
            // Selects the languages with no translation at all in the stored configuration. For
            // example, with languages pt (default), en and es and titles for pt and en, only es is
            // selected, and it gets the pt title.
            var semTitulo = _servicoIdioma.ObterTodos().Where(idioma => ativa.Traducoes.All(traducao => traducao.Idioma.Id != idioma.Id));
            // Only Id, Ativo and Traducoes are copied, so every other property keeps its default
            // in the result. Existing translations come first, then the borrowed ones. The
            // (Idioma) cast requires ObterTodos to yield Idioma instances.
            return new ConfiguracoesTrilhaMandatoria { Id = ativa.Id, Ativo = ativa.Ativo,
                Traducoes = ativa.Traducoes.Concat(semTitulo.Select(idioma => new ConfiguracoesTrilhaMandatoriaTraducao { Idioma = (Idioma)idioma, TituloTrilha = padrao.TituloTrilha })).ToList() };
        }

        /// <summary>
        /// The tag as written in a title: its name between braces, e.g. {CARGO}.
        /// </summary>
        public string ObterModeloTag(eListaTagsSuportadas tag)
        {
            // Converting an enum to a string gives the member name, so the braces wrap the name
            // exactly as declared. A value outside the enum would print as its number.
            return "{" + tag + "}";
        }
    }
}
