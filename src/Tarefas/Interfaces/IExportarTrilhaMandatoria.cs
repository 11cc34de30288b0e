/*
 * Declares an export from FiltroRelatorioTrilhasDTO filters, a visao string and idIdioma,
 * returning bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarTrilhaMandatoria
    {
        byte[] Exportar(FiltroRelatorioTrilhasDTO filtros, string visao, int idIdioma);
    }
}
