/*
 * Maps PublicoAlvo with an identity key and one Hierarquia column.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class PublicoAlvoMap : ClassMap<PublicoAlvo>
    {
        public PublicoAlvoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Hierarquia);
        }
    }
}
