namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO.Despesa
{
    /// <summary>
    /// The description of an expense in one language.
    /// </summary>
    public class DespesaTraducaoDTO
    {
        public int IdDespesa { get; set; }
        public int IdIdioma { get; set; }
        public string Descricao { get; set; }
    }
}
