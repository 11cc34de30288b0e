namespace br.ixvanor.produto.core.dominio.Produtos.LMS.DTO
{
    /// <summary>
    /// A student's attendance sent through the attendance web service (the task's JSON).
    /// </summary>
    public class PresencaAlunoDTO
    {
    }
}
