/*
 * Maps Idioma with an identity key, Sigla and Nome. Rows are kept in the second-level cache with
 * nonstrict read-write.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class IdiomaMap : ClassMap<Idioma>
    {
        public IdiomaMap()
        {
            Cache.NonStrictReadWrite();
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Sigla);
            Map(x => x.Nome);
        }
    }
}
