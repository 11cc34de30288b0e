/*
 * Maps ConteudoVersao for NHibernate: an identity key, the owning content id, the version number
 * and the nullable version date.
 */
using br.ixvanor.produto.cms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.cms.persistencia.Mapeamentos
{
    public class ConteudoVersaoMap : ClassMap<ConteudoVersao>
    {
        public ConteudoVersaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdConteudo);
            Map(x => x.Versao);
            Map(x => x.DataVersao);
        }
    }
}
