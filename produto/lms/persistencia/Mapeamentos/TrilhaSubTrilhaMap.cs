/*
 * Maps one entry in a trail's sub-trail list: its position Ordem and a many-to-one link to the
 * sub-trail.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class TrilhaSubTrilhaMap : ClassMap<TrilhaSubTrilha>
    {
        public TrilhaSubTrilhaMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            // The SubTrilhas collection in TrilhaMap declares no order, so Ordem is loaded as a
            // plain value.
            Map(x => x.Ordem);
            References(x => x.Subtrilha);
        }
    }
}
