/*
 * Returns the expense values of a class, attaching to each value its expense and that expense's
 * translations. Expenses load in one batch, while translations load once per value.
 */
using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.contrato.InterfacesDeServicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoDespesa : IServicoDespesa
    {
        private readonly RepositorioDespesa _repositorioDespesa;
        private readonly IServicoDespesaTraducao _servicoDespesaTraducao;
        private readonly IServicoDespesaTurma _servicoDespesaTurma;
        private readonly IRepositorioIdioma _repositorioIdioma;

        public ServicoDespesa(
            RepositorioDespesa repositorioDespesa,
            IServicoDespesaTraducao servicoDespesaTraducao,
            IServicoDespesaTurma servicoDespesaTurma,
            IRepositorioIdioma repositorioIdioma)
        {
            _repositorioDespesa = repositorioDespesa;
            _servicoDespesaTraducao = servicoDespesaTraducao;
            _servicoDespesaTurma = servicoDespesaTurma;
            _repositorioIdioma = repositorioIdioma;
        }

        public IList<DespesaValorDTO> ListarPorTurma(int idTurma)
        {
            var valores = _repositorioDespesa.ListarPorTurma(idTurma);
            // Each distinct expense id is fetched once and indexed by Id; for example, values for
            // expenses 3, 3 and 7 ask ListarPorIds for 3 and 7. ToDictionary throws if that list
            // repeats an Id.
            var despesas = _repositorioDespesa.ListarPorIds(valores.Select(v => v.IdDespesa).Distinct()).ToDictionary(d => d.Id);
            foreach (var valor in valores)
            {
                // The indexer throws KeyNotFoundException when a value's expense was not returned;
                // values that share an expense get the same object, whose Traducoes is reloaded
                // for each of them.
                var despesa = despesas[valor.IdDespesa];
                despesa.Traducoes = _servicoDespesaTraducao.ListarPorDespesa(despesa.Id);
                valor.Despesa = despesa;
            }

            return valores;
        }
    }
}
