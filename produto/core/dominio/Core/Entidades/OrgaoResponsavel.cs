using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// The body responsible for a user, by code, with its description per language.
    /// </summary>
    public class OrgaoResponsavel : IOrgaoResponsavel
    {
        public virtual int Id { get; set; }
        public virtual int? Codigo { get; set; }
        public virtual IList<OrgaoResponsavelTraducao> Traducoes { get; set; } = new List<OrgaoResponsavelTraducao>();

        IEnumerable<IOrgaoResponsavelTraducao> IOrgaoResponsavel.Traducoes => Traducoes;
    }
}
