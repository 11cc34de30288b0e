/*
 * Declares an export that returns a RelatorioCursoOnlineDTO rather than bytes, passing extensao
 * back as an out parameter.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarCursoOnline
    {
        RelatorioCursoOnlineDTO Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma, out string extensao);
    }
}
