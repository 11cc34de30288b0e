/*
 * Holds a supplier's trade name and CNPJ, both as text.
 */
namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class FornecedorFluxoAprovacaoDTO
    {
        public string NomeFantasia { get; set; }
        public string CNPJ { get; set; }
    }
}
