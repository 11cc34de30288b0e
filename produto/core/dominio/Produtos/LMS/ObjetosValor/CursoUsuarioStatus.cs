/*
 * Lists a learner's possible course states. No values are given, so each member's number is its
 * position counted from zero, with NaoInscrito as 0; reordering or inserting members changes the
 * numbers.
 */
namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor
{
    /// <summary>
    /// A learner's state in a course.
    /// </summary>
    public enum CursoUsuarioStatus
    {
        NaoInscrito,
        Inscrito,
        EmAndamento,
        Concluido,
        Reprovado,
        Dispensado,
        Faltou,
        Ausente,
        Pendente,
        NaoPossuiNenhumConteudo,
        PreenchendoPre,
        NaoIniciado,
        AIniciar,
        PreTeste,
        CancelamentoSolicitado,
        Agendado,
        Aprovado,
        Finalizado,
        NaoConcluido
    }
}
