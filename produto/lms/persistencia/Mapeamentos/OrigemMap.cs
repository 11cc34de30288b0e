/*
 * Maps Origem with only its identity key. CursoOnlineMap links courses to it through the
 * CursoOnlineOrigem join table.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class OrigemMap : ClassMap<Origem>
    {
        public OrigemMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
        }
    }
}
