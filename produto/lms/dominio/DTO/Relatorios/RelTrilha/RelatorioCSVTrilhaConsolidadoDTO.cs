using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha
{
    /// <summary>
    /// The CSV files of the consolidated learning path report and the titles of its assessment
    /// columns.
    /// </summary>
    public class RelatorioCSVTrilhaConsolidadoDTO
    {
        public List<string> ListaDeDiretoriosCSV { get; set; }
        public List<string> ListaDeColunasDinamicas { get; set; }
    }
}
