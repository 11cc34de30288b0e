using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelatorioCursoOnlineSimplificado : IRepositorioRelatorioCursoOnlineSimplificado
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioGlobalizationResources _repositorioGlobalizationResources;
        private readonly IServicoIdioma _servicoIdioma;

        public RepositorioRelatorioCursoOnlineSimplificado(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IRepositorioGlobalizationResources repositorioGlobalizationResources,
            IServicoIdioma servicoIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioGlobalizationResources = repositorioGlobalizationResources;
            _servicoIdioma = servicoIdioma;
        }

        public IEnumerable<RelatorioCursoOnlineSimplificado> ObterDadosViaProcedure(FiltrosRelatorioCursoOnlineSimplificadoDTO filtros, int tipoData)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }
    }
}
