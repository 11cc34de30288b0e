/*
 * Internal company data as plain strings, with Admissao already formatted as dd/MM/yyyy by the
 * repository.
 */
namespace br.ixvanor.produto.portifolio.dominio.DTO.Portfolio
{
    public class DadosInternosDTO
    {
        public string Cargo { get; set; }
        public string Unidade { get; set; }
        public string Matricula { get; set; }
        public string Area { get; set; }
        public string Admissao { get; set; }
    }
}
