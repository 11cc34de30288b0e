namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    /// <summary>
    /// The departments; the user base report receives it but reads nothing through it.
    /// </summary>
    public interface IRepositorioDepartamento
    {
    }
}
