namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// Whether a learner is in a course's mandatory audience or enrolled voluntarily.
    /// </summary>
    public enum CursoUsuarioPublico
    {
        Obrigatorio,
        Voluntario
    }
}
