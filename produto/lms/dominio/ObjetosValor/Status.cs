/*
 * An id and name pair that DespesaModel lists in ListaStatus.
 */
namespace br.ixvanor.produto.lms.dominio.ObjetosValor
{
    public class Status
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
