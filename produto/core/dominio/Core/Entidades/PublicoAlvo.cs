namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A target audience; its hierarchy text is matched against the consolidated hierarchy of a course.
    /// </summary>
    public class PublicoAlvo
    {
        public virtual int Id { get; set; }
        public virtual string Hierarquia { get; set; }
    }
}
