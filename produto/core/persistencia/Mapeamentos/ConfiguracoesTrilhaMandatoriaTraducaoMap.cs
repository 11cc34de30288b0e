/*
 * Maps ConfiguracoesTrilhaMandatoriaTraducao with an identity key, a many-to-one reference to
 * Idioma held as a foreign key, and a TituloTrilha column.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.ConfiguracoesProduto;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class ConfiguracoesTrilhaMandatoriaTraducaoMap : ClassMap<ConfiguracoesTrilhaMandatoriaTraducao>
    {
        public ConfiguracoesTrilhaMandatoriaTraducaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            References(x => x.Idioma);
            Map(x => x.TituloTrilha);
        }
    }
}
