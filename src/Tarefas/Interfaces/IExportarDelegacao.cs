/*
 * Declares an export from FiltrosRelatorioDelegacaoDTO filters, idUsuarioLogado and idIdioma,
 * returning the result as bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarDelegacao
    {
        byte[] Exportar(FiltrosRelatorioDelegacaoDTO filtros, int idUsuarioLogado, int idIdioma);
    }
}
