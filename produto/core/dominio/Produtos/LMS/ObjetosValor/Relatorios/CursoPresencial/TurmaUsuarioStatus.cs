namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// A learner's state in an in-person class.
    /// </summary>
    public enum TurmaUsuarioStatus
    {
        inscritos,
        aprovados,
        iniciados,
        faltantes,
        visualizados,
        pendentes,
        reprovados,
        dispensados
    }
}
