/*
 * Read-only view of a time zone that exposes only its id.
 */
namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    public interface IFusoHorario
    {
        int Id { get; }
    }
}
