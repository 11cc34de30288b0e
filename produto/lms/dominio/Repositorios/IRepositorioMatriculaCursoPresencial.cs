namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    /// <summary>
    /// The enrolments in in-person courses; the reports only hold it.
    /// </summary>
    public interface IRepositorioMatriculaCursoPresencial
    {
    }
}
