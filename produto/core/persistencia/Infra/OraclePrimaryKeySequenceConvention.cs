using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.Instances;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// On Oracle, identifiers come from a sequence named after the table.
    /// </summary>
    public class OraclePrimaryKeySequenceConvention : IIdConvention
    {
        public void Apply(IIdentityInstance instance)
        {
            instance.GeneratedBy.Sequence("SEQ_" + instance.EntityType.Name);
        }
    }
}
