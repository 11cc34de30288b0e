namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa
{
    /// <summary>
    /// The cost per person of a class and the currency it is charged in.
    /// </summary>
    public class DespesaTurmaDTO
    {
        public string SiglaMoedaOficia { get; set; }
        public decimal Valor { get; set; }
    }
}
