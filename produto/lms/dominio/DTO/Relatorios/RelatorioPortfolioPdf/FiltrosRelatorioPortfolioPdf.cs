namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelatorioPortfolioPdf
{
    /// <summary>
    /// The portfolio PDF's parameters; the photo's bytes come base64-encoded in the task's JSON.
    /// </summary>
    public class FiltrosRelatorioPortfolioPdf
    {
        public int IdUsuario { get; set; }
        public int IdIdioma { get; set; }
        public byte[] FotoUsuario { get; set; }
    }
}
