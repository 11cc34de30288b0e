/*
 * Declares an export from an integer id and idUsuarioLogado, returning bytes.
 */
namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarScript
    {
        byte[] Exportar(int id, int idUsuarioLogado);
    }
}
