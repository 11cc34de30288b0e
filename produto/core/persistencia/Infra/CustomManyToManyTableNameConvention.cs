/*
 * Fluent NHibernate convention that names many-to-many join tables by joining two class names with
 * no separator. It covers both bidirectional and one-sided collections.
 */
using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.Inspections;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// A many-to-many link table is named after both entities.
    /// </summary>
    public class CustomManyToManyTableNameConvention : ManyToManyTableNameConvention
    {
        protected override string GetBiDirectionalTableName(IManyToManyCollectionInspector collection, IManyToManyCollectionInspector otherSide)
        {
            // The inspected side's entity comes first, so entities A and B give "AB".
            return collection.EntityType.Name + otherSide.EntityType.Name;
        }

        protected override string GetUniDirectionalTableName(IManyToManyCollectionInspector collection)
        {
            // With no other side, the second half is the collection's element type.
            return collection.EntityType.Name + collection.ChildType.Name;
        }
    }
}
