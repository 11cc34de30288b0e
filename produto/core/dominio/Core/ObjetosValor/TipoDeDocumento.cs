namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// The kind of identity document a user is registered with.
    /// </summary>
    public enum TipoDeDocumento
    {
        CPF = 1,
        RG = 2,
        Passaporte = 3,
        Outro = 4
    }
}
