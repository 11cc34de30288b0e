namespace br.ixvanor.produto.core.dominio.Core.Servicos.ConfiguracaoProduto
{
    /// <summary>
    /// The tags a mandatory learning path title may hold, each replaced by the user's value.
    /// </summary>
    public enum eListaTagsSuportadas
    {
        CARGO,
        DEPARTAMENTO,
        NIVEL_CARGO,
        UNIDADE,
        PAIS
    }
}
