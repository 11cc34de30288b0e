namespace br.ixvanor.produto.core.dominio.DTO
{
    /// <summary>
    /// The analytic report's parameters (the task's JSON).
    /// </summary>
    public class FiltrosRelatorioAnaliticoDTO
    {
    }
}
