using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A language of the platform; Sigla is its culture code (pt-BR).
    /// </summary>
    public class Idioma : IIdioma
    {
        public virtual int Id { get; set; }
        public virtual string Sigla { get; set; }
        public virtual string Nome { get; set; }
    }
}
