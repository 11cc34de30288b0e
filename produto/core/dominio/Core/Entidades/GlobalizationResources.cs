namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A translated text of the interface, by resource name and culture.
    /// </summary>
    public class GlobalizationResources
    {
        public virtual int Id { get; set; }
        public virtual string ResourceName { get; set; }
        public virtual string Culture { get; set; }
        public virtual string ResourceValue { get; set; }
    }
}
