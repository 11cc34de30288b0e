/*
 * Holds only a title, which DespesaModel uses for its language-specific text.
 */
namespace br.ixvanor.produto.lms.dominio.ObjetosValor
{
    public class ImagemDescricaoIdioma
    {
        public string Titulo { get; set; }
    }
}
