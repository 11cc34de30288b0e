/*
 * Translation of a responsible body that adds a description to ITraducao.
 */
namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    public interface IOrgaoResponsavelTraducao : ITraducao
    {
        string Descricao { get; }
    }
}
