/*
 * Description of a responsible body in one language. The explicit member returns the concrete
 * Idioma as the IIdioma that ITraducao asks for.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    public class OrgaoResponsavelTraducao : IOrgaoResponsavelTraducao
    {
        public virtual int Id { get; set; }
        public virtual Idioma Idioma { get; set; }
        public virtual string Descricao { get; set; }

        IIdioma ITraducao.Idioma => Idioma;
    }
}
