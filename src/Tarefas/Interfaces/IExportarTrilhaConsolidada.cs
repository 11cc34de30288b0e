/*
 * Declares an export from FiltroRelatorioTrilhasDTO filters and idIdioma, returning the result as
 * bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarTrilhaConsolidada
    {
        byte[] Exportar(FiltroRelatorioTrilhasDTO filtros,int idIdioma);
    }
}
