/*
 * Read-only view of one additional attribute: its user, its field name and its text value.
 */
namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    public interface IUsuarioAtributoAdicional
    {
        IUsuario Usuario { get; }
        string NomeCampo { get; }
        string Valor { get; }
    }
}
