namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// One of the stored files of a task whose result comes in several files.
    /// </summary>
    public class TarefasInformacaoItem
    {
        public virtual int Id { get; set; }
        public virtual int IdTarefa { get; set; }
        public virtual string IdentificadorBlob { get; set; }
    }
}
