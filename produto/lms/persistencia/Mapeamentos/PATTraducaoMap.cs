/*
 * Maps one PAT translation: a title and a many-to-one link to its language, whose class NHibernate
 * takes from the property type.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class PATTraducaoMap : ClassMap<PATTraducao>
    {
        public PATTraducaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            References(x => x.Idioma);
            Map(x => x.Titulo);
        }
    }
}
