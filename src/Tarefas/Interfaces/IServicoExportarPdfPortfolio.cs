/*
 * Declares ExportarPdf, taking idUsuario, idIdioma and fotoUsuario bytes and returning bytes.
 */
namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarPdfPortfolio
    {
        byte[] ExportarPdf(int idUsuario, int idIdioma, byte[] fotoUsuario);
    }
}
