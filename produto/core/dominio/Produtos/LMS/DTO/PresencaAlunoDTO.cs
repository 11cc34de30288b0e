namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO
{
    /// <summary>
    /// A student's attendance sent through the attendance web service (the task's JSON): the session,
    /// the student and the status there (AgendaUsuarioStatus: 0 attended, 1 absent, 2 dispensed).
    /// </summary>
    public class PresencaAlunoDTO
    {
        public int IdAgenda { get; set; }
        public int IdUsuario { get; set; }
        public int Status { get; set; }
    }
}
