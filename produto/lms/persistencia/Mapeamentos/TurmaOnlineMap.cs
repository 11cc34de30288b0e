/*
 * Maps an online class with an identity key, its name, and the owning course id as a plain integer
 * rather than a reference.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class TurmaOnlineMap : ClassMap<TurmaOnline>
    {
        public TurmaOnlineMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdCursoOnline);
            Map(x => x.Nome);
        }
    }
}
