/*
 * Maps GlobalizationResources rows (ResourceName, Culture, ResourceValue) with an identity key.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class GlobalizationResourcesMap : ClassMap<GlobalizationResources>
    {
        public GlobalizationResourcesMap()
        {
            // Nonstrict read-write caching takes no locks, so a cached entry can briefly be stale
            // after an update.
            Cache.NonStrictReadWrite();
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.ResourceName);
            Map(x => x.Culture);
            Map(x => x.ResourceValue);
        }
    }
}
