using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.Instances;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// The table of an entity is named after its class.
    /// </summary>
    public class CustomTableNameConvention : IClassConvention
    {
        public void Apply(IClassInstance instance)
        {
            instance.Table(instance.EntityType.Name);
        }
    }
}
