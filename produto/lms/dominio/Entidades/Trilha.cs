using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A learning path: its titles, school, sub-paths and enrolled users.
    /// </summary>
    public class Trilha : ITrilha
    {
        public virtual int Id { get; set; }
        public virtual IList<TrilhaTraducao> Traducoes { get; set; } = new List<TrilhaTraducao>();
        public virtual TrilhaEscola TrilhaEscola { get; set; }
        public virtual IList<TrilhaSubTrilha> SubTrilhas { get; set; } = new List<TrilhaSubTrilha>();
        public virtual IList<TrilhaUsuario> Usuarios { get; set; } = new List<TrilhaUsuario>();

        /// <summary>
        /// The sub-paths in the path's order.
        /// </summary>
        public virtual IList<TrilhaSubTrilha> SubTrilhasOrdenadas => SubTrilhas.OrderBy(subTrilha => subTrilha.Ordem).ToList();
    }
}
