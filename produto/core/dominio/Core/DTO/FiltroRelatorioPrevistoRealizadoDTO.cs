namespace br.ixvanor.produto.core.dominio.Core.DTO
{
    /// <summary>
    /// The planned-versus-completed report's parameters (the task's JSON).
    /// </summary>
    public class FiltroRelatorioPrevistoRealizadoDTO
    {
        public int IdIdioma { get; set; }
        public int IdPAT { get; set; }
    }
}
