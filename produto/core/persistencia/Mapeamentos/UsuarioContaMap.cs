/*
 * Maps UsuarioConta with an identity key, a plain IdUsuario column for the owner, and DataCriacao.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Moedas;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class UsuarioContaMap : ClassMap<UsuarioConta>
    {
        public UsuarioContaMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdUsuario);
            Map(x => x.DataCriacao);
        }
    }
}
