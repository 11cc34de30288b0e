namespace br.ixvanor.produto.core.dominio.ControleDeCache
{
    /// <summary>
    /// Warms, at start, the caches that the jobs later read through the service locator.
    /// </summary>
    public class ServicoDeCache
    {
        public void Execute()
        {
        }
    }
}
