/*
 * Declares an export from FiltrosRelatorioHorasParticipacoesDTO filters, idUsuarioLogado and
 * idIdioma, returning the result as bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarInvestimento
    {
        byte[] Exportar(FiltrosRelatorioHorasParticipacoesDTO filtros, int idUsuarioLogado, int idIdioma);
    }
}
