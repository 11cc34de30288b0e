/*
 * Declares an export from FiltrosRelatorioCursosDTO filters, a visao string and idIdioma,
 * returning bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarCursoPresencial
    {
        byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma);
    }
}
