namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO
{
    /// <summary>
    /// A content of a trail and the user's status in it.
    /// </summary>
    public class TrilhaDetalheProgressoConteudoDTO
    {
        public string Titulo { get; set; }
        public string Tipo { get; set; }
        public string CargaHoraria { get; set; }
        public string StatusConteudo { get; set; }
    }
}
