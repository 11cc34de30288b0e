namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor
{
    /// <summary>
    /// The kind of an online course's content.
    /// </summary>
    public enum CursoOnlineTipo
    {
        Scorm = 1,
        Video = 2
    }
}
