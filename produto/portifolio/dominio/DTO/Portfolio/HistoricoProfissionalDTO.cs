/*
 * Wraps the positions of one curriculum in a list.
 */
using System.Collections.Generic;

namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class HistoricoProfissionalDTO
    {
        public List<PosicaoHistoricoProfissionalDTO> Posicoes { get; set; }
    }
}
