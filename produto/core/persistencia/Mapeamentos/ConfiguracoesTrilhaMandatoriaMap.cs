using br.ixvanor.produto.core.dominio.Core.Entidades.ConfiguracoesProduto;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class ConfiguracoesTrilhaMandatoriaMap : ClassMap<ConfiguracoesTrilhaMandatoria>
    {
        public ConfiguracoesTrilhaMandatoriaMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Ativo);
            // Read with the configuration: the report reads it after the factory closed its session.
            HasMany(x => x.Traducoes).KeyColumn("IdConfiguracoesTrilhaMandatoria").Not.LazyLoad();
        }
    }
}
