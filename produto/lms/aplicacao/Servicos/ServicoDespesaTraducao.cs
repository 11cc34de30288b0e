/*
 * Reads expense translations from RepositorioDespesaTraducao. ListarPorDespesa passes the list
 * through, and ServicoDespesa.ListarPorTurma uses it; Obter picks one translation with a fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;
using CommonServiceLocator;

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
            // The description in that language, else in the platform's default one; null when the expense has neither.
            var traducoes = _repositorioDespesaTraducao.ListarPorDespesa(idDespesa);
            // The fallback resolves IServicoIdioma through the global ServiceLocator inside the
            // predicate, so the locator must be configured and the lookup runs for each
            // translation the second search examines. For example, a request for language 2 on
            // translations in 1 and 3, with 1 as default, returns language 1's.
            return traducoes.FirstOrDefault(t => t.IdIdioma == idIdioma)
                ?? traducoes.FirstOrDefault(t => t.IdIdioma == ServiceLocator.Current.GetInstance<IServicoIdioma>().ObterIdiomaPadrao().Id);
        }
    }
}
