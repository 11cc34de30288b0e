/*
 * Contract for the history report: given the filters, it returns the report rows, one per
 * participation.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.cms.dominio.Repositorios
{
    public interface IRepositorioArquivo
    {
        IEnumerable<RelatorioHistoricoCMSDTO> ObterDadosDoRelatorio(FiltrosRelatorioHistoricoCmsDTO filtros);
    }
}
