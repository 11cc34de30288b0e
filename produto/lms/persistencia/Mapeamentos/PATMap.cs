/*
 * Maps PAT with an identity key and its translations, whose rows point back through the IdPAT
 * column.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class PATMap : ClassMap<PAT>
    {
        public PATMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            HasMany(x => x.Traducoes).KeyColumn("IdPAT");
        }
    }
}
