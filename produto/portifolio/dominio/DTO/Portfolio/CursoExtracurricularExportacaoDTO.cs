/*
 * One extracurricular course for export. Every field is text, and the repository formats the hours
 * and the date.
 */
namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class CursoExtracurricularExportacaoDTO
    {
        public string Nome { get; set; }
        public string CargaHoraria { get; set; }
        public string Status { get; set; }
        public string DataConclusao { get; set; }
    }
}
