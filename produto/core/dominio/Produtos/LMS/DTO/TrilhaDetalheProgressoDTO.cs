using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO
{
    /// <summary>
    /// A trail a user takes part in, with its progress and its contents.
    /// </summary>
    public class TrilhaDetalheProgressoDTO
    {
        public string Tipo { get; set; }
        public string Status { get; set; }
        public string TituloTrilha { get; set; }
        public string TituloTrilhaEscola { get; set; }
        public List<TrilhaDetalheProgressoConteudoDTO> Conteudos { get; set; }
    }
}
