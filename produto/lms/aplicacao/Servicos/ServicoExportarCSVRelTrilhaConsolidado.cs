using System;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the consolidated learning path report as CSV files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelTrilhaConsolidado
    {
        private readonly FiltroRelatorioTrilhasDTO _filtros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly IServicoDadosSensiveis _servicoDadosSensiveis;

        public ServicoExportarCSVRelTrilhaConsolidado(FiltroRelatorioTrilhasDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            IServicoDadosSensiveis servicoDadosSensiveis)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _servicoDadosSensiveis = servicoDadosSensiveis;
        }

        public RelatorioCSVTrilhaConsolidadoDTO Exporte()
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }
    }
}
