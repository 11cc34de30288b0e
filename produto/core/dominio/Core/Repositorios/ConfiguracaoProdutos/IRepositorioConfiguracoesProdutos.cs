namespace br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos
{
    /// <summary>
    /// The per-product settings; the reports hand it to their CSV exporters.
    /// </summary>
    public interface IRepositorioConfiguracoesProdutos
    {
        /// <summary>
        /// The value of the named setting, or null when it is not set.
        /// </summary>
        string ObterValor(string nome);
    }
}
