namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// A custom report: the SQL script whose result is exported.
    /// </summary>
    public interface IRelatorioScript
    {
        int Id { get; }
        string Script { get; }
    }
}
