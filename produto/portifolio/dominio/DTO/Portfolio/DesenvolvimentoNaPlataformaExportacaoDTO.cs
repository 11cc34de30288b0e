/*
 * Each list stays null until the matching fill method of ServicoRelatorioPortfolio assigns it.
 * Trilhas holds the LMS type itself, whose kind and status fields are overwritten with translated
 * text.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO;

namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    /// <summary>
    /// The user's trails, courses, contents and extracurricular courses.
    /// </summary>
    public class DesenvolvimentoNaPlataformaExportacaoDTO
    {
        public List<TrilhaDetalheProgressoDTO> Trilhas { get; set; }
        public List<CursoExportacaoDTO> Cursos { get; set; }
        public List<ConteudoExportacaoDTO> Conteudos { get; set; }
        public List<CursoExtracurricularExportacaoDTO> CursosExtracurriculares { get; set; }
    }
}
