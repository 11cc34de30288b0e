namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    /// <summary>
    /// The analytic report's data; built without a unit of work, it opens its own connection.
    /// </summary>
    public class RepositorioRelatorioAnalitico
    {
    }
}
