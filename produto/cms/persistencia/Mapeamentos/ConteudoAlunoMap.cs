/*
 * Maps ConteudoAluno for NHibernate: a database-generated identity key plus the version id, user
 * id, situation and date of each participation.
 */
using br.ixvanor.produto.cms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.cms.persistencia.Mapeamentos
{
    public class ConteudoAlunoMap : ClassMap<ConteudoAluno>
    {
        public ConteudoAlunoMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdConteudoVersao);
            Map(x => x.IdUsuario);
            Map(x => x.Situacao);
            Map(x => x.Data);
        }
    }
}
