/*
 * A translation that carries a title on top of the base translation contract.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces
{
    public interface IPATTraducao : ITraducao
    {
        string Titulo { get; }
    }
}
