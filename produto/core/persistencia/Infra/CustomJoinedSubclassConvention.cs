using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.Instances;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// A joined subclass has its own table, named after the class, joined by Id.
    /// </summary>
    public class CustomJoinedSubclassConvention : IJoinedSubclassConvention
    {
        public void Apply(IJoinedSubclassInstance instance)
        {
            instance.Table(instance.EntityType.Name);
            instance.Key.Column("Id");
        }
    }
}
