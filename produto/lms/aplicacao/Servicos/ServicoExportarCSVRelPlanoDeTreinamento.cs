using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.lms.dominio.ObjetosValor.RelPlanoTreinamento;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the rows of the training plan report into ';'-separated files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelPlanoDeTreinamento
    {
        private readonly ParametrosRelPlanoTreinametos _parametros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        public ServicoExportarCSVRelPlanoDeTreinamento(ParametrosRelPlanoTreinametos parametros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma,
            IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _parametros = parametros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }

        /// <summary>
        /// The paths of the files written, in order.
        /// </summary>
        public IEnumerable<string> Exporte()
        {
            throw new NotImplementedException("Reports: RelatorioPlanoTreinamento, RelatorioPublicoAlvo, RelatorioVinculoConteudos (J22, J24, J23)");
        }
    }
}
