/*
 * Declares an export from FiltrosRelatorioVinculosCursosConteudoDTO filters and idIdioma,
 * returning the result as bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarRelVinculosConteudos
    {
        byte[] Exportar(FiltrosRelatorioVinculosCursosConteudoDTO filtros, int idIdioma);
    }
}
