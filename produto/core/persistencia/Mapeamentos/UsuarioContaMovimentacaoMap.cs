/*
 * Maps UsuarioContaMovimentacao rows. Each is tied to an account only by the plain IdUsuarioConta
 * column and carries a Valor, a Descricao and a Data.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Moedas;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class UsuarioContaMovimentacaoMap : ClassMap<UsuarioContaMovimentacao>
    {
        public UsuarioContaMovimentacaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdUsuarioConta);
            Map(x => x.Valor);
            Map(x => x.Descricao);
            Map(x => x.Data);
        }
    }
}
