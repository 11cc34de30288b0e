/*
 * Maps UsuarioSaldo: a per-user balance row with an identity key, a plain IdUsuario column, Saldo
 * and DataAtualizacao.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Moedas;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class UsuarioSaldoMap : ClassMap<UsuarioSaldo>
    {
        public UsuarioSaldoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdUsuario);
            Map(x => x.Saldo);
            Map(x => x.DataAtualizacao);
        }
    }
}
