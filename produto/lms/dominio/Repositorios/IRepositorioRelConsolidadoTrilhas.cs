using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    /// <summary>
    /// The consolidated learning path report data.
    /// </summary>
    public interface IRepositorioRelConsolidadoTrilhas
    {
        IEnumerable<IRelConsolidadoTrilhas> ObterRelatorio(FiltroRelatorioTrilhasDTO filtros);
        IEnumerable<IRelConsolidadoTrilhasMandatorias> ObterRelatorioTrilhaMandatoria(FiltroRelatorioTrilhasDTO filtros);
        IEnumerable<TrilhaConsolidadaDTO> ObterRelatorioDeTrilhaConsolidado(FiltroRelatorioTrilhasDTO filtros);

        /// <summary>
        /// The assessments of the learning path, with their titles in the language.
        /// </summary>
        IList<RelatorioAvaliacaoTrilhaDTO> ObterQtdeRelatorioAvaliacoesDapper(int idTrilha, int idIdioma);

        IEnumerable<RelatorioAvaliacaoTrilhaDTO> ObterRelatorioAvaliacoesDapper(int idTrilha);
    }
}
