namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// A learner's state in the surveys or assessments of a lesson or course.
    /// </summary>
    public enum PesquisasUsuarioStatus
    {
        Inscrito,
        EmAberto,
        EmAndamento,
        Concluido,
        Reprovado,
        Dispensado,
        NaoSeAplica,
        NaoRespondida,
        NaoExiste
    }
}
