/*
 * Maps Trilha with a link to its school and three one-to-many collections. Translations, sub-trail
 * entries and users all point back through a column named IdTrilha.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class TrilhaMap : ClassMap<Trilha>
    {
        public TrilhaMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            HasMany(x => x.Traducoes).KeyColumn("IdTrilha");
            References(x => x.TrilhaEscola);
            HasMany(x => x.SubTrilhas).KeyColumn("IdTrilha");
            HasMany(x => x.Usuarios).KeyColumn("IdTrilha");
        }
    }
}
