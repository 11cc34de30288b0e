/*
 * Declares an export from FiltroRelatorioPrevistoRealizadoDTO filters and IdUsuarioLogado, with no
 * idIdioma, returning bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarRelatorioPrevistoRealizado
    {
        byte[] Exportar(FiltroRelatorioPrevistoRealizadoDTO filtros, int IdUsuarioLogado);
    }
}
