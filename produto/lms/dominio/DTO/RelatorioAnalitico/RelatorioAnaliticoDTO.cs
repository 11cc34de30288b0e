using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.RelatorioAnalitico
{
    /// <summary>
    /// The analytic report's file: whole in Dados, or in DadosEmBlocos as consecutive pieces of
    /// one file when it is too large for one piece.
    /// </summary>
    public class RelatorioAnaliticoDTO
    {
        public byte[] Dados { get; set; }
        public List<byte[]> DadosEmBlocos { get; set; }
        public string Extensao { get; set; }
    }
}
