/*
 * Repository contract that returns the LevantamentoNecessidade report rows for a filter DTO as a
 * materialised list.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.lms.dominio.DTO.LevantamentoNecessidade;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioLevantamentoNecessidade
    {
        List<RelatorioLevantamentoNecessidadeDTO> ObterDadosRelatorio(FiltroRelatorioLevantamentoNecessidadeDTO filtros);
    }
}
