using System;
using FluentNHibernate;
using FluentNHibernate.Conventions;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// A foreign key column is "Id" followed by the property name (IdUsuario), or by the type name
    /// for collections.
    /// </summary>
    public class CustomForeignKeyConvention : ForeignKeyConvention
    {
        protected override string GetKeyName(Member property, Type type)
        {
            return "Id" + (property == null ? type.Name : property.Name);
        }
    }
}
