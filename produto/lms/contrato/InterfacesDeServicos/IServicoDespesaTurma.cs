/*
 * Declares one query returning a single DespesaTurmaDTO for a class id, covering its cost and the
 * currency used.
 */
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;

namespace br.ixvanor.produto.lms.contrato.InterfacesDeServicos
{
    public interface IServicoDespesaTurma
    {
        DespesaTurmaDTO ObtenhaCustoPorTurmaEMoedaUtilizada(int idTurma);
    }
}
