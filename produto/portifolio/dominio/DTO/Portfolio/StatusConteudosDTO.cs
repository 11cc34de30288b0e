/*
 * Content counters; their sum equals the number of contents listed.
 */
namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class StatusConteudosDTO
    {
        public int QuantidadeAIniciar { get; set; }
        public int QuantidadeConcluidos { get; set; }
    }
}
