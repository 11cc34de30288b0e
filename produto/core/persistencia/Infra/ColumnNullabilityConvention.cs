using System;
using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.Instances;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// A column is nullable unless its property is a non-nullable value type.
    /// </summary>
    public class ColumnNullabilityConvention : IPropertyConvention
    {
        public void Apply(IPropertyInstance instance)
        {
            var tipo = instance.Property.PropertyType;
            if (tipo.IsValueType && Nullable.GetUnderlyingType(tipo) == null)
                instance.Not.Nullable();
            else
                instance.Nullable();
        }
    }
}
