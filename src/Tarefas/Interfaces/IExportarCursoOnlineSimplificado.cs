/*
 * Declares an export from FiltrosRelatorioCursoOnlineSimplificadoDTO filters, Idusuario and
 * idIdioma, returning the result as bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarCursoOnlineSimplificado
    {
        byte[] Exportar(FiltrosRelatorioCursoOnlineSimplificadoDTO filtros, int Idusuario, int idIdioma);
    }
}
