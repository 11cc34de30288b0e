namespace br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor.Relatorios.CursoPresencial
{
    /// <summary>
    /// A learner's attendance at a class schedule.
    /// </summary>
    public enum AgendaUsuarioStatus
    {
        COMPARECEU,
        FALTOU,
        DISPENSADO
    }
}
