/*
 * Name, birth day and month, and curriculum change date, all as preformatted strings.
 */
namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class DadosPessoaisDTO
    {
        public string Nome { get; set; }
        public string Nascimento { get; set; }
        public string DataAlteracao { get; set; }
    }
}
