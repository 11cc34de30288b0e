namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// A learner's state in a lesson.
    /// </summary>
    public enum AulaUsuarioSatus
    {
        Concluido
    }
}
