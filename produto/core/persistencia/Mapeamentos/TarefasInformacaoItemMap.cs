/*
 * Maps TarefasInformacaoItem with an identity key and two plain columns; IdTarefa is a stored
 * value, not an entity reference.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class TarefasInformacaoItemMap : ClassMap<TarefasInformacaoItem>
    {
        public TarefasInformacaoItemMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdTarefa);
            Map(x => x.IdentificadorBlob);
        }
    }
}
