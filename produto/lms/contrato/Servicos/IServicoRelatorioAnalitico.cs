/*
 * Declares one operation that turns a FiltrosRelatorioAnaliticoDTO into a finished
 * RelatorioAnaliticoDTO.
 */
using br.ixvanor.produto.core.dominio.DTO;
using br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico;

namespace br.ixvanor.produto.lms.contrato.Servicos
{
    public interface IServicoRelatorioAnalitico
    {
        RelatorioAnaliticoDTO GereRelatorio(FiltrosRelatorioAnaliticoDTO filtros);
    }
}
