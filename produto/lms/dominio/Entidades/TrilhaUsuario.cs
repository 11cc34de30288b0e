using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A user enrolled in a learning path, with the user's progress in it.
    /// </summary>
    public class TrilhaUsuario
    {
        public virtual int Id { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual decimal Progresso { get; set; }
    }
}
