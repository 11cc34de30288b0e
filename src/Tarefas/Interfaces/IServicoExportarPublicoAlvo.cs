/*
 * Declares ExportarRelatorio from FiltrosRelatorioPublicoAlvoDTO filters and idIdioma, returning
 * the result as bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarPublicoAlvo
    {
        byte[] ExportarRelatorio(FiltrosRelatorioPublicoAlvoDTO filtros, int idIdioma);
    }
}
