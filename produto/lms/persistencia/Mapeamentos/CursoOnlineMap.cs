/*
 * NHibernate mapping for online courses: an identity key generated by the database, a few scalar
 * columns, and two many-to-many collections kept in join tables.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class CursoOnlineMap : ClassMap<CursoOnline>
    {
        public CursoOnlineMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.Titulo);
            Map(x => x.CargaHoraria);
            Map(x => x.Instituicao);
            Map(x => x.IdIdioma);
            // Each join table pairs IdCursoOnline with the other side's id. CursoOnlineOrigem
            // points at Origem rows, and CursoOnlineIndicadoPara points at IdPublicoAlvo values.
            HasManyToMany(x => x.Origens).Table("CursoOnlineOrigem").ParentKeyColumn("IdCursoOnline").ChildKeyColumn("IdOrigem");
            HasManyToMany(x => x.IndicadoPara).Table("CursoOnlineIndicadoPara").ParentKeyColumn("IdCursoOnline").ChildKeyColumn("IdPublicoAlvo");
        }
    }
}
