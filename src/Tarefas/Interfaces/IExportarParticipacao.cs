/*
 * Declares an export taking FiltrosRelatorioHorasParticipacoesDTO filters, visao, idIdioma and
 * idUsuarioLogado in that order, returning bytes.
 */
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IExportarParticipacao
    {
        byte[] Exportar(FiltrosRelatorioHorasParticipacoesDTO filtros, string visao, int idIdioma, int idUsuarioLogado);
    }
}
