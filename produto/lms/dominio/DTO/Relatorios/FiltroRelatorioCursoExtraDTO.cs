namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the technical (extracurricular) training report.
    /// </summary>
    public class FiltroRelatorioCursoExtraDTO
    {
        public int IdUsuarioLogado { get; set; }
        public int IdIdioma { get; set; }
    }
}
