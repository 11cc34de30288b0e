namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The filters of the target audience report, sent as the task's JSON and handed whole to its iterator.
    /// </summary>
    public class FiltrosRelatorioPublicoAlvoDTO
    {
    }
}
