/*
 * Maps Posicao with an identity key and three many-to-one references: Empresa, Usuario, and a
 * self-reference to PosicaoPai.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class PosicaoMap : ClassMap<Posicao>
    {
        public PosicaoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            References(x => x.Empresa);
            References(x => x.PosicaoPai);
            References(x => x.Usuario);
        }
    }
}
