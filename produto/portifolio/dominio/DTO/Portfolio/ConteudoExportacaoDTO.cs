/*
 * Carries one content for export: title, kind, access count and status, with Tipo and
 * StatusConteudo as text.
 */
namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class ConteudoExportacaoDTO
    {
        public string Titulo { get; set; }
        public string Tipo { get; set; }
        public int QuantidadeDeAcessos { get; set; }
        public string StatusConteudo { get; set; }
    }
}
