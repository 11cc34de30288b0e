namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    /// <summary>
    /// How many of the user's extracurricular courses are in each status.
    /// </summary>
    public class StatusCursosExtraCurricularesDTO
    {
        public int QuantidadeCursosAusente { get; set; }
        public int QuantidadeCursosEmAndamento { get; set; }
        public int QuantidadeCursosAprovado { get; set; }
        public int QuantidadeCursosReprovado { get; set; }
        public int QuantidadeCursosDesistente { get; set; }
        public int QuantidadeCursosTrancado { get; set; }
        public int QuantidadeCursosSemConceito { get; set; }
        public int QuantidadeCursosCancelado { get; set; }
    }
}
