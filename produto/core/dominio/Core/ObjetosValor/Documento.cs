namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// A user's identity document: its kind and number.
    /// </summary>
    public class Documento
    {
        public virtual TipoDeDocumento Tipo { get; set; }
        public virtual string Valor { get; set; }
    }
}
