/*
 * Declares an export taking Idusuario and idIdioma before its
 * FiltroRelatorioLevantamentoNecessidadeDTO filters, returning the result as bytes.
 */
using br.ixvanor.produto.core.dominio.Core.DTO;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.Interfaces
{
    public interface IServicoExportarRelatorioLevantamentoNecessidade
    {
        byte[] Exportar(int Idusuario, int idIdioma, FiltroRelatorioLevantamentoNecessidadeDTO filtros);
    }
}
