namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha
{
    /// <summary>
    /// An assessment of a learning path, by title.
    /// </summary>
    public class RelatorioAvaliacaoTrilhaDTO
    {
        public string Titulo { get; set; }
    }
}
