using System;
using System.Collections.Generic;
using br.ixvanor.produto.cms.dominio.Repositorios;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioArquivo : IRepositorioArquivo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConteudo _repositorioConteudo;

        public RepositorioArquivo(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioConteudo repositorioConteudo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConteudo = repositorioConteudo;
        }

        public IEnumerable<RelatorioHistoricoCMSDTO> ObterDadosDoRelatorio(FiltrosRelatorioHistoricoCmsDTO filtros)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }
    }
}
