using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.DTO;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;
using br.ixvanor.produto.lms.dominio.DTO.PAT;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioPAT : IRepositorioPAT
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPAT(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IPAT ObterPorId(int id)
        {
            throw new NotImplementedException("Reports: RelatorioAnalitico, RelatorioLevantamentoNecessidade, RelatorioPrevistoRealizado (J5, J20, J21)");
        }

        public IEnumerable<RelatorioPrevistoRealizadoDTO> GerarDadosRelatorioPrevistoRealizado(FiltroRelatorioPrevistoRealizadoDTO filtros)
        {
            throw new NotImplementedException("Reports: RelatorioAnalitico, RelatorioLevantamentoNecessidade, RelatorioPrevistoRealizado (J5, J20, J21)");
        }
    }
}
