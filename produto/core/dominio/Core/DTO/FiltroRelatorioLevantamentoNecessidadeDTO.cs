namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The training-needs survey report's parameters (the task's JSON).
    /// </summary>
    public class FiltroRelatorioLevantamentoNecessidadeDTO
    {
    }
}
