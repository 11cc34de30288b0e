using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// An online course, with its origins and the target audiences it is recommended for.
    /// </summary>
    public class CursoOnline
    {
        public virtual int Id { get; set; }
        public virtual string Titulo { get; set; }
        public virtual decimal? CargaHoraria { get; set; }
        public virtual string Instituicao { get; set; }
        public virtual int IdIdioma { get; set; }
        public virtual IList<Origem> Origens { get; set; } = new List<Origem>();
        public virtual IList<PublicoAlvo> IndicadoPara { get; set; } = new List<PublicoAlvo>();
    }
}
