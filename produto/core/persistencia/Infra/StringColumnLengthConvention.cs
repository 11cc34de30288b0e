/*
 * Fluent NHibernate property convention in which Accept selects properties and Apply runs only on
 * those that pass.
 */
using FluentNHibernate.Conventions;
using FluentNHibernate.Conventions.AcceptanceCriteria;
using FluentNHibernate.Conventions.Inspections;
using FluentNHibernate.Conventions.Instances;

namespace br.ixvanor.produto.core.persistencia.Infra
{
    /// <summary>
    /// Text columns without a length of their own take 4000 characters.
    /// </summary>
    public class StringColumnLengthConvention : IPropertyConvention, IPropertyConventionAcceptance
    {
        public void Accept(IAcceptanceCriteria<IPropertyInspector> criteria)
        {
            // Both tests must hold. A length of 0 means the mapping set no length, so columns with
            // an explicit length keep it.
            criteria.Expect(x => x.Type == typeof(string)).Expect(x => x.Length == 0);
        }

        public void Apply(IPropertyInstance instance)
        {
            instance.Length(4000);
        }
    }
}
