/*
 * Looks up one globalization resource by its name and culture pair.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioGlobalizationResources
    {
        GlobalizationResources ObterPorNameECulture(string name, string culture);
    }
}
