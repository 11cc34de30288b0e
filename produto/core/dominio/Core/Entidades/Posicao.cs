/*
 * Position of a user in the organisation, linking a company, a parent position and a user, and
 * exposing them through IPosicao.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A user's position in the organisation.
    /// </summary>
    public class Posicao : IPosicao
    {
        public virtual int Id { get; set; }
        public virtual Empresa Empresa { get; set; }
        /// <summary>
        /// PosicaoPai points to another Posicao, so positions can be chained upward through the
        /// hierarchy.
        /// </summary>
        public virtual Posicao PosicaoPai { get; set; }
        public virtual Usuario Usuario { get; set; }

        IEmpresa IPosicao.Empresa => Empresa;
        IPosicao IPosicao.PosicaoPai => PosicaoPai;
        IUsuario IPosicao.Usuario => Usuario;
    }
}
