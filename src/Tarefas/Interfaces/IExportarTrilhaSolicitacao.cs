/*
 * Declares an export from FiltroRelatorioSolicitacoesTrilhasDTO filters and idIdioma, returning
 * the result as bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarTrilhaSolicitacao
    {
        byte[] Exportar(FiltroRelatorioSolicitacoesTrilhasDTO filtros, int idIdioma);
    }
}
