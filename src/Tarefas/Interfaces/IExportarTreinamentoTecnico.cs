/*
 * Declares an export from FiltroRelatorioCursoExtraDTO filters and idIdioma, returning the result
 * as bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarTreinamentoTecnico
    {
        byte[] Exportar(FiltroRelatorioCursoExtraDTO filtros, int idIdioma);
    }
}
