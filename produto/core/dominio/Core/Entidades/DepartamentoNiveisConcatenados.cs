namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// The path of a department through its levels, in one language, joined with '|'.
    /// </summary>
    public class DepartamentoNiveisConcatenados
    {
        public virtual int Id { get; set; }
        public virtual int IdOriginal { get; set; }
        public virtual int IdIdioma { get; set; }
        public virtual string DepartamentoNiveis { get; set; }
    }
}
