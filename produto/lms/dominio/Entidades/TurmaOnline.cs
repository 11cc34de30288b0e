namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A class of an online course.
    /// </summary>
    public class TurmaOnline
    {
        public virtual int Id { get; set; }
        public virtual int IdCursoOnline { get; set; }
        public virtual string Nome { get; set; }
    }
}
