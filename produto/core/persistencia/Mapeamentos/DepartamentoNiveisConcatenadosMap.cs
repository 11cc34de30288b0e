/*
 * Maps the rows that RepositorioDepartamentoNiveisConcatenados rebuilds with raw SQL. These column
 * names must stay in step with that repository's INSERT statement.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class DepartamentoNiveisConcatenadosMap : ClassMap<DepartamentoNiveisConcatenados>
    {
        public DepartamentoNiveisConcatenadosMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdOriginal);
            Map(x => x.IdIdioma);
            Map(x => x.DepartamentoNiveis);
        }
    }
}
