/*
 * Declares an export from FiltrosRelatorioResgateCuponsDTO filters, idUsuarioLogado and idIdioma,
 * returning the result as bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarResgateCupons
    {
        byte[] Exportar(FiltrosRelatorioResgateCuponsDTO filtros, int idUsuarioLogado, int idIdioma);
    }
}
