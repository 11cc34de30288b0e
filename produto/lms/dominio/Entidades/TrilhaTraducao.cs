using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A learning path's title in one language.
    /// </summary>
    public class TrilhaTraducao : ITraducao
    {
        public virtual int Id { get; set; }
        public virtual IIdioma Idioma { get; set; }
        public virtual string Titulo { get; set; }
    }
}
