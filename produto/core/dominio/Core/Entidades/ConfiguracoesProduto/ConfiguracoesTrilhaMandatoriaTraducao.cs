/*
 * Mandatory-trail title in one language.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.ConfiguracoesProduto;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.ConfiguracoesProduto
{
    public class ConfiguracoesTrilhaMandatoriaTraducao : IConfiguracoesTrilhaMandatoriaTraducao
    {
        public virtual int Id { get; set; }
        public virtual Idioma Idioma { get; set; }
        public virtual string TituloTrilha { get; set; }

        /// <summary>
        /// The explicit member returns the concrete Idioma wherever the entity is used as an
        /// ITraducao.
        /// </summary>
        IIdioma ITraducao.Idioma => Idioma;
    }
}
