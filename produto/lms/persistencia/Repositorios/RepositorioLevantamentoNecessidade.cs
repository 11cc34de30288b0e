using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.DTO.LevantamentoNecessidade;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioLevantamentoNecessidade : IRepositorioLevantamentoNecessidade
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioLevantamentoNecessidade(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public List<RelatorioLevantamentoNecessidadeDTO> ObterDadosRelatorio(FiltroRelatorioLevantamentoNecessidadeDTO filtros)
        {
            throw new NotImplementedException("Reports: RelatorioAnalitico, RelatorioLevantamentoNecessidade, RelatorioPrevistoRealizado (J5, J20, J21)");
        }
    }
}
