/*
 * Maps a user's entry in a trail: the user as a many-to-one link and the progress value. The
 * parent trail comes from TrilhaMap's IdTrilha key.
 */
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class TrilhaUsuarioMap : ClassMap<TrilhaUsuario>
    {
        public TrilhaUsuarioMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            References(x => x.Usuario);
            Map(x => x.Progresso);
        }
    }
}
