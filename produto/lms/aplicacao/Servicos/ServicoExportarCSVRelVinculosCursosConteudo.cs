using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    /// <summary>
    /// Writes the rows of the course and content links report into ';'-separated files in a folder.
    /// </summary>
    public class ServicoExportarCSVRelVinculosCursosConteudo
    {
        private readonly FiltrosRelatorioVinculosCursosConteudoDTO _filtros;
        private readonly string _diretorio;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IIdioma _idioma;

        public ServicoExportarCSVRelVinculosCursosConteudo(FiltrosRelatorioVinculosCursosConteudoDTO filtros, string diretorio,
            IRepositorioGlobalizationResources repositorioGlobalizationResources, IIdioma idioma)
        {
            _filtros = filtros;
            _diretorio = diretorio;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _idioma = idioma;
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
