using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.Trilha;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelTrilha;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioRelConsolidadoTrilhas : IRepositorioRelConsolidadoTrilhas
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioRelConsolidadoTrilhas(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            IServicoIdioma servicoIdioma,
            IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _servicoIdioma = servicoIdioma;
            _repositorioUsuario = repositorioUsuario;
        }

        public IEnumerable<IRelConsolidadoTrilhas> ObterRelatorio(FiltroRelatorioTrilhasDTO filtros)
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }

        public IEnumerable<IRelConsolidadoTrilhasMandatorias> ObterRelatorioTrilhaMandatoria(FiltroRelatorioTrilhasDTO filtros)
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }

        public IEnumerable<TrilhaConsolidadaDTO> ObterRelatorioDeTrilhaConsolidado(FiltroRelatorioTrilhasDTO filtros)
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }

        public IList<RelatorioAvaliacaoTrilhaDTO> ObterQtdeRelatorioAvaliacoesDapper(int idTrilha, int idIdioma)
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }

        public IEnumerable<RelatorioAvaliacaoTrilhaDTO> ObterRelatorioAvaliacoesDapper(int idTrilha)
        {
            throw new NotImplementedException("Reports: TrilhasConsolidado, TrilhasDetalhado, SolicitacoesTrilhas, TrilhasMandatorias (J12, J13, J14, J15)");
        }
    }
}
