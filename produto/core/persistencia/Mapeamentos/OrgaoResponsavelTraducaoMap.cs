/*
 * Maps OrgaoResponsavelTraducao with an identity key, a foreign-key reference to Idioma and a
 * Descricao column.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class OrgaoResponsavelTraducaoMap : ClassMap<OrgaoResponsavelTraducao>
    {
        public OrgaoResponsavelTraducaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            References(x => x.Idioma);
            Map(x => x.Descricao);
        }
    }
}
