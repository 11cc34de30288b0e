using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the course and content links report, sent as the task's JSON.
    /// </summary>
    public class FiltrosRelatorioVinculosCursosConteudoDTO
    {
        public int IdUsuarioLogado { get; set; }
        public int IdIdioma { get; set; }

        /// <summary>
        /// The contents whose links are wanted (none: every content).
        /// </summary>
        public List<int> Conteudos { get; set; } = new List<int>();
    }
}
