/*
 * Read-only view of a language: its id, abbreviation and name.
 */
namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    public interface IIdioma
    {
        int Id { get; }
        string Sigla { get; }
        string Nome { get; }
    }
}
