namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa
{
    /// <summary>
    /// The amount spent on one expense type for a class, in the currency it was charged in.
    /// </summary>
    public class DespesaValorDTO
    {
        public int IdDespesa { get; set; }
        public decimal Valor { get; set; }
        public string SiglaMoeda { get; set; }
        public DespesaDTO Despesa { get; set; }
    }
}
