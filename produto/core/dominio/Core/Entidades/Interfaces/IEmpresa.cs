/*
 * Read-only view of a company: its id and its theme name.
 */
namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    public interface IEmpresa
    {
        int Id { get; }
        string NomeTema { get; }
    }
}
