namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor
{
    /// <summary>
    /// Why a learner failed a course. The late-deadline reason is known by two names.
    /// </summary>
    public enum MotivoReprovacao
    {
        PorPrazoEmAtrasoNaTurma = 1,
        ReprovadoPorPerderOPrazo = PorPrazoEmAtrasoNaTurma
    }
}
