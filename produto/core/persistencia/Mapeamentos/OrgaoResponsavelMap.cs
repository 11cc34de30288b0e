/*
 * Maps OrgaoResponsavel with an identity key, a Codigo column and a one-to-many Traducoes
 * collection.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class OrgaoResponsavelMap : ClassMap<OrgaoResponsavel>
    {
        public OrgaoResponsavelMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Codigo);
            // Rows in the collection's table point back to their owner through the
            // IdOrgaoResponsavel column.
            HasMany(x => x.Traducoes).KeyColumn("IdOrgaoResponsavel");
        }
    }
}
