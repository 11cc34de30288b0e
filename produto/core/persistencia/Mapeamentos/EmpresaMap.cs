/*
 * Maps Empresa with an identity key; NomeTema is its only other mapped column.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.core.persistencia.Mapeamentos
{
    public class EmpresaMap : ClassMap<Empresa>
    {
        public EmpresaMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.NomeTema);
        }
    }
}
