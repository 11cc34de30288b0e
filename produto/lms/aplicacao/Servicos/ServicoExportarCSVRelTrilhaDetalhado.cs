using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.Config;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the detailed learning path report as CSV files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelTrilhaDetalhado
    {
        private readonly FiltroRelatorioTrilhasDTO _filtros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly IRepositorioConfiguracao _repositorioConfiguracao;
        private readonly IServicoDadosSensiveis _servicoDadosSensiveis;

        public ServicoExportarCSVRelTrilhaDetalhado(FiltroRelatorioTrilhasDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            IRepositorioConfiguracao repositorioConfiguracao, IServicoDadosSensiveis servicoDadosSensiveis)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _repositorioConfiguracao = repositorioConfiguracao;
            _servicoDadosSensiveis = servicoDadosSensiveis;
        }

        /// <summary>
        /// The paths of the CSV files written.
        /// </summary>
        public List<string> Exporte()
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }
    }
}
