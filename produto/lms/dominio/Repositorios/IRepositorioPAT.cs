/*
 * Repository contract for PAT. One method loads a PAT by id, and the other builds the
 * forecast-versus-done report rows from a filter DTO.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.PAT;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioPAT
    {
        IPAT ObterPorId(int id);
        IEnumerable<RelatorioPrevistoRealizadoDTO> GerarDadosRelatorioPrevistoRealizado(FiltroRelatorioPrevistoRealizadoDTO filtros);
    }
}
