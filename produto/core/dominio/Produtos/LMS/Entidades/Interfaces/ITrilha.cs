using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.Entidades;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces
{
    /// <summary>
    /// A learning path: its titles and its school.
    /// </summary>
    public interface ITrilha
    {
        IList<TrilhaTraducao> Traducoes { get; }
        TrilhaEscola TrilhaEscola { get; }
    }
}
