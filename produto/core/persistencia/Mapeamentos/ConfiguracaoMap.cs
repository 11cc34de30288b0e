/*
 * Fluent NHibernate mapping of Configuracao: a database-generated identity key plus Nome and Valor
 * columns named after their properties.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Config;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class ConfiguracaoMap : ClassMap<Configuracao>
    {
        public ConfiguracaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Nome);
            Map(x => x.Valor);
        }
    }
}
