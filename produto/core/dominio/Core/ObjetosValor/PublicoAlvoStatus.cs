namespace br.ixvanor.produto.core.dominio.Core.ObjetosValor
{
    /// <summary>
    /// Whether a target audience is in use (the number kept in PublicoAlvo.Status).
    /// </summary>
    public enum PublicoAlvoStatus
    {
        Inativo = 0,
        Ativo = 1
    }
}
