/*
 * Stores one language's title for a PAT and satisfies ITraducao by exposing its concrete Idioma as
 * IIdioma.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A training plan's title in one language.
    /// </summary>
    public class PATTraducao : IPATTraducao
    {
        public virtual int Id { get; set; }
        public virtual Idioma Idioma { get; set; }
        public virtual string Titulo { get; set; }

        /// <summary>
        /// This explicit implementation returns the same Idioma object, letting the public property
        /// keep its concrete type.
        /// </summary>
        IIdioma ITraducao.Idioma => Idioma;
    }
}
