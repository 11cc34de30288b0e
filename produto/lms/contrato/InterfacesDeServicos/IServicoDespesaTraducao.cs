/*
 * Declares the read contract for expense translations: all DespesaTraducaoDTO entries of one
 * expense, or the single one for an expense and language pair.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;

namespace br.ixvanor.produto.lms.contrato.InterfacesDeServicos
{
    public interface IServicoDespesaTraducao
    {
        IList<DespesaTraducaoDTO> ListarPorDespesa(int idDespesa);
        DespesaTraducaoDTO Obter(int idDespesa, int idIdioma);
    }
}
