/*
 * Fluent NHibernate convention in which Accept selects every property of type string, and Apply
 * sets each one's NHibernate type by the name "String".
 */
using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.AcceptanceCriteria;
using FluentNHibernate.Conventions.Inspections;
using FluentNHibernate.Conventions.Instances;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// Text properties are Unicode (nvarchar).
    /// </summary>
    public class StringPropertyConvention : IPropertyConvention, IPropertyConventionAcceptance
    {
        public void Accept(IAcceptanceCriteria<IPropertyInspector> criteria)
        {
            criteria.Expect(x => x.Type == typeof(string));
        }

        public void Apply(IPropertyInstance instance)
        {
            // No length test is made here, so every string property gets this type, including
            // those with an explicit length.
            instance.CustomType("String");
        }
    }
}
