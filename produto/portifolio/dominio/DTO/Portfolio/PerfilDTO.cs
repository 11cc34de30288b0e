/*
 * ObtenhaDados fills every member. HistoricoProfissional is null when the user has no curriculum,
 * while the other parts are always created. TrilhasStatus reuses the course counter type, so its
 * counts sit in the course-named fields.
 */
namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    /// <summary>
    /// Everything the portfolio PDF shows about one user.
    /// </summary>
    public class PerfilDTO
    {
        public DadosPessoaisDTO DadosPessoais { get; set; }
        public DadosInternosDTO DadosInternos { get; set; }
        public HistoricoProfissionalDTO HistoricoProfissional { get; set; }
        public DesenvolvimentoNaPlataformaExportacaoDTO DesenvolvimentoNaPlataformaExportacao { get; set; }
        public StatusCursosDTO CursosStatus { get; set; }
        public StatusCursosDTO TrilhasStatus { get; set; }
        public StatusConteudosDTO ConteudosStatus { get; set; }
        public StatusCursosExtraCurricularesDTO CursosExtraCurricularesStatus { get; set; }
    }
}
