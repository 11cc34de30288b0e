/*
 * Declares an export from FiltrosRelatorioBaseUsuariosDTO filters, idUsuarioLogado and idIdioma
 * that returns bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarBaseUsuario
    {
        byte[] Exportar(FiltrosRelatorioBaseUsuariosDTO filtros, int idUsuarioLogado, int idIdioma);
    }
}
