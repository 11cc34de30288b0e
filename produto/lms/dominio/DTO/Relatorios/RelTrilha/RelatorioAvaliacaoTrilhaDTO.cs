namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha
{
    /// <summary>
    /// An assessment of a learning path, by title; with a user, that user's grade in it.
    /// </summary>
    public class RelatorioAvaliacaoTrilhaDTO
    {
        public string Titulo { get; set; }
        public int? IdSubTrilha { get; set; }
        public int IdUsuario { get; set; }
        public decimal? Nota { get; set; }
    }
}
