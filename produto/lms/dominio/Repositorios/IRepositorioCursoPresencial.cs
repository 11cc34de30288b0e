namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    /// <summary>
    /// The in-person courses; the investment and participation reports receive it and hand it on.
    /// </summary>
    public interface IRepositorioCursoPresencial
    {
    }
}
