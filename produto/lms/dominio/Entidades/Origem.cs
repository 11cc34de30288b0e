namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// Where a course comes from (its provider or catalogue).
    /// </summary>
    public class Origem
    {
        public virtual int Id { get; set; }
    }
}
