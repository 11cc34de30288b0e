namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor
{
    /// <summary>
    /// How a learner's participation in a course was closed.
    /// </summary>
    public enum CursoEncerramentoTipo
    {
        ReprovadoPorFaltaManual,
        ReprovadoPorFaltaAutomatica
    }
}
