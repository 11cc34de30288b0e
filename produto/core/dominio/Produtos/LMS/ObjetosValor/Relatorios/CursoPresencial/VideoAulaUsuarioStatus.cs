namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// A learner's state in a video lesson.
    /// </summary>
    public enum VideoAulaUsuarioStatus
    {
        Assistido
    }
}
