namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    /// <summary>
    /// How many of the user's courses (or trails) are in each status.
    /// </summary>
    public class StatusCursosDTO
    {
        public int QuantidadeCursosAIniciar { get; set; }
        public int QuantidadeCursosEmAndamento { get; set; }
        public int QuantidadeCursosConcluidos { get; set; }
        public int QuantidadeCursosReprovado { get; set; }
        public int QuantiadeCursosReprovadoPorPrazo { get; set; }
        public int QuantidadeCursosFaltou { get; set; }
    }
}
