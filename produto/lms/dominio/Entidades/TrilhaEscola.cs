using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// The school (grouping) a learning path belongs to.
    /// </summary>
    public class TrilhaEscola
    {
        public virtual int Id { get; set; }
        public virtual IList<TrilhaEscolaTraducao> Traducoes { get; set; } = new List<TrilhaEscolaTraducao>();
    }
}
