/*
 * Declares ExportarRelatorio, which turns FiltrosRelatorioCursosDTO filters and idIdioma into the
 * report's bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarFluxoDeAprovacaoPresencial
    {
        byte[] ExportarRelatorio(FiltrosRelatorioCursosDTO filtros, int idIdioma);
    }
}
