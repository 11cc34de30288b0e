/*
 * Maps TrilhaEscola with an identity key and its translations, which link back through the
 * IdTrilhaEscola column of the translation rows.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class TrilhaEscolaMap : ClassMap<TrilhaEscola>
    {
        public TrilhaEscolaMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            HasMany(x => x.Traducoes).KeyColumn("IdTrilhaEscola");
        }
    }
}
