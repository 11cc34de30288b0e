/*
 * Service contract for trail reports. It provides the detailed per-user report from a filter DTO
 * and the pending-requests report, which also takes a language id.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.dominio.Servicos
{
    public interface IServicoRelatoriosTrilha
    {
        IEnumerable<IRelDetalhadoTrilhas> ObterUsuariosRelatorioDetalhado(FiltroRelatorioTrilhasDTO filtros);
        IEnumerable<IRelatorioSolicitacoesPendenteTrilhas> ObterRelatorioSolicitacoesPendente(FiltroRelatorioSolicitacoesTrilhasDTO filtros, int idIdioma);
    }
}
