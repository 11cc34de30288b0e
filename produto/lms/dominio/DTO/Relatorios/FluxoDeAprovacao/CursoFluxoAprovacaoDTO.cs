/*
 * Describes the course in an approval-flow row; origins, categories and workload arrive as single
 * strings, with only Id numeric.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class CursoFluxoAprovacaoDTO
    {
        public int Id { get; set; }
        public string Titulo { get; set; }
        public string Tipo { get; set; }
        public string ConteudoCurso { get; set; }
        public string Origens { get; set; }
        public string Categorias { get; set; }
        public string CargaHoraria { get; set; }
    }
}
