using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    /// <summary>
    /// Exports the online course users report as file bytes.
    /// </summary>
    public interface IExportarRelCursoOnline
    {
        byte[] Exportar(FiltrosRelatorioCursosDTO filtros, string visao, int idIdioma);
    }
}
