using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa;

namespace br.ixvanor.produto.lms.contrato.InterfacesDeServicos
{
    /// <summary>
    /// The expense types and what was spent on them.
    /// </summary>
    public interface IServicoDespesa
    {
        /// <summary>
        /// The expenses of an in-person class, each with its expense type and the type's
        /// descriptions.
        /// </summary>
        IList<DespesaValorDTO> ListarPorTurma(int idTurma);
    }
}
