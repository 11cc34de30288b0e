namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the pending learning path requests report, sent as the task's JSON.
    /// </summary>
    public class FiltroRelatorioSolicitacoesTrilhasDTO
    {
        public int IdUsuarioLogado { get; set; }
    }
}
