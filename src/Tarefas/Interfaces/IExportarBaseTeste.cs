/*
 * Declares a parameterless export that returns its output as a byte array.
 */
namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarBaseTeste
    {
        byte[] Exportar();
    }
}
