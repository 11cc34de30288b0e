/*
 * Declares an export from FiltrosRelatorioPublicoAlvoDTO filters, idIdioma and IdUsuario,
 * returning bytes; it uses the same filters as IServicoExportarPublicoAlvo.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarRelPublicoAlvo
    {
        byte[] Exportar(FiltrosRelatorioPublicoAlvoDTO filtros, int idIdioma, int IdUsuario);
    }
}
