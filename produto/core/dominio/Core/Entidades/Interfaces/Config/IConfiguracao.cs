namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Config
{
    /// <summary>
    /// A named setting of the platform, kept in the database.
    /// </summary>
    public interface IConfiguracao
    {
        string Nome { get; }
        string Valor { get; }
    }
}
