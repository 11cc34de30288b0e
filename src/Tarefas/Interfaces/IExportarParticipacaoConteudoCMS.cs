/*
 * Declares an export from FiltrosRelatorioHistoricoCmsDTO filters, idUsuarioLogado and idIdioma,
 * returning the result as bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarParticipacaoConteudoCMS
    {
        byte[] Exportar(FiltrosRelatorioHistoricoCmsDTO filtros, int idUsuarioLogado, int idIdioma);
    }
}
