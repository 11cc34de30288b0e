using System;
using System.Collections.Generic;
using System.Linq;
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
            return _repositorioDespesaTraducao.ListarPorDespesa(idDespesa);
        }

        public DespesaTraducaoDTO Obter(int idDespesa, int idIdioma)
        {
            // The description in that language; null when the expense has none in it.
            return _repositorioDespesaTraducao.ListarPorDespesa(idDespesa).FirstOrDefault(t => t.IdIdioma == idIdioma);
        }
    }
}
