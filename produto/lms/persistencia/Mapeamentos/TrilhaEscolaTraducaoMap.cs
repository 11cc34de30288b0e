/*
 * Maps one TrilhaEscola translation: its title and a many-to-one link to its language.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class TrilhaEscolaTraducaoMap : ClassMap<TrilhaEscolaTraducao>
    {
        public TrilhaEscolaTraducaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            // Class<Idioma>() names the entity NHibernate loads for this link instead of inferring
            // it from the property type.
            References(x => x.Idioma).Class<Idioma>();
            Map(x => x.Titulo);
        }
    }
}
