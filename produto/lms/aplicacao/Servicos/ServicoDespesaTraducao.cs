using System;
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoDespesaTraducao : IServicoDespesaTraducao
    {
        private readonly RepositorioDespesaTraducao _repositorioDespesaTraducao;

        public ServicoDespesaTraducao(RepositorioDespesaTraducao repositorioDespesaTraducao)
        {
            _repositorioDespesaTraducao = repositorioDespesaTraducao;
        }

        public IList<DespesaTraducaoDTO> ListarPorDespesa(int idDespesa)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }

        public DespesaTraducaoDTO Obter(int idDespesa, int idIdioma)
        {
            throw new NotImplementedException("Reports: RelatorioCursosOnlineSimplificado, RelatorioConteudoCMS, Participacoes, Investimentos, TreinamentoTecnico (J18, J19, J9, J10, J11)");
        }
    }
}
