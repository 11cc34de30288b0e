using global::NHibernate.Linq.Functions;

namespace br.ixvanor.produto.core.persistencia.Infra.NHibernate.HqlGenerators
{
    /// <summary>
    /// The LINQ-to-HQL generators the product's queries use: NHibernate's own.
    /// </summary>
    public class CoreLinqToHqlGeneratorsRegistry : DefaultLinqToHqlGeneratorsRegistry
    {
    }
}
