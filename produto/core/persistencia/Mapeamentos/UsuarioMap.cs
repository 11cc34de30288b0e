using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.ObjetosValor;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class UsuarioMap : ClassMap<Usuario>
    {
        public UsuarioMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Nome);
            Map(x => x.Login);
            Map(x => x.Email);
            Map(x => x.Matricula);
            Map(x => x.Status).CustomType<UsuarioStatus>();
            References(x => x.Posicao);
        }
    }
}
