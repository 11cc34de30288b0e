/*
 * Maps a user's record in an online course. The course, class and user are plain integer columns
 * rather than references, so loading a record never loads those entities.
 */
using br.ixvanor.produto.core.dominio.Produtos.LMS.ObjetosValor;
using br.ixvanor.produto.lms.dominio.Entidades;
using FluentNHibernate.Mapping;

namespace br.ixvanor.produto.lms.persistencia.Mapeamentos
{
    public class CursoOnlineUsuarioMap : ClassMap<CursoOnlineUsuario>
    {
        public CursoOnlineUsuarioMap()
        {
            Id(x => x.Id).GeneratedBy.Identity();
            Map(x => x.IdCursoOnline);
            Map(x => x.IdTurmaOnline);
            Map(x => x.IdUsuario);
            Map(x => x.IdIdioma);
            Map(x => x.NumeroRodada);
            Map(x => x.Rodada);
            Map(x => x.DataDoRegistro);
            // Passing the enum itself as the custom type maps Status by its numeric value instead
            // of by name.
            Map(x => x.Status).CustomType<CursoUsuarioStatus>();
            Map(x => x.Nota);
            Map(x => x.Andamento);
            Map(x => x.DataInscricao);
            Map(x => x.DataDeInicio);
            Map(x => x.DataDeConclusao);
        }
    }
}
