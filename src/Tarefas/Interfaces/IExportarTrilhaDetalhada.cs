/*
 * Declares an export with the same signature as IExportarTrilhaConsolidada:
 * FiltroRelatorioTrilhasDTO and idIdioma, returning bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarTrilhaDetalhada
    {
        byte[] Exportar(FiltroRelatorioTrilhasDTO filtros, int idIdioma);
    }
}
