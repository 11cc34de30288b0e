/*
 * Maps UsuarioAtributoAdicional as name/value rows. Each row references its Usuario by foreign key
 * and holds one NomeCampo with its Valor.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class UsuarioAtributoAdicionalMap : ClassMap<UsuarioAtributoAdicional>
    {
        public UsuarioAtributoAdicionalMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            References(x => x.Usuario);
            Map(x => x.NomeCampo);
            Map(x => x.Valor);
        }
    }
}
