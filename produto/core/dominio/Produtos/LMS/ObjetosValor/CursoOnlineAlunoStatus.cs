namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor
{
    /// <summary>
    /// The progress of a student in an online course.
    /// </summary>
    public enum CursoOnlineAlunoStatus
    {
        AINICIAR,
        EMANDAMENTO,
        CONCLUIDO,
        CONCLUIDOCOMPENDENCIAS,
        REPROVADO
    }
}
