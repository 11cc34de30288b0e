/*
 * Declares a byte-returning export with the same parameters as IExportarCursoPresencial:
 * FiltrosRelatorioCursosDTO, visao, idIdioma.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarRelCurso
    {
        byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma);
    }
}
