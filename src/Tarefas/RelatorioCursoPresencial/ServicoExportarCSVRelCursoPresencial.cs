using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.enumerador;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.geradorderelatorios.Tarefas.RelatorioCursoPresencial
{
    /// <summary>
    /// Writes the rows of one view of the in-person course report into ';'-separated files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelCursoPresencial
    {
        private readonly FiltrosRelatorioCursosDTO _filtros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly Enumeradores.eVisaoRelCursoPresencial _visao;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        public ServicoExportarCSVRelCursoPresencial(FiltrosRelatorioCursosDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            Enumeradores.eVisaoRelCursoPresencial visao, IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _visao = visao;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        /// <summary>
        /// The paths of the files of the in-person participations, in order.
        /// </summary>
        public List<string> Exporte()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }

        public List<string> ExporteConsolidado()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }

        public List<string> ExporteCancelado()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }

        public List<string> ExporteTurmas()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }

        public List<string> ExporteTreinamentos()
        {
            throw new NotImplementedException("Reports: CursosPresencial (both exporters, three views) and FluxoDeAprovacaoPresencial (J6, J8)");
        }
    }
}
