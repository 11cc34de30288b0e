/*
 * Carries an expense type with its translations, its active or inactive status, and whether it is
 * a fixed field.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.enumerador;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa
{
    public class DespesaDTO
    {
        public int Id { get; set; }
        public IList<DespesaTraducaoDTO> Traducoes { get; set; }
        public eStatusAtivoInativo Status { get; set; }
        public bool CampoFixo { get; set; }
    }
}
