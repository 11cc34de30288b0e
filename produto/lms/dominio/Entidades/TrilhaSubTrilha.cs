namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A sub-path of a learning path, at its place in the path's order.
    /// </summary>
    public class TrilhaSubTrilha
    {
        public virtual int Id { get; set; }
        public virtual int Ordem { get; set; }
        public virtual Trilha Subtrilha { get; set; }
    }
}
