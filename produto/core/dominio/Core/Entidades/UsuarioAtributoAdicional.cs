using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// An additional attribute of a user: a field name and its value.
    /// </summary>
    public class UsuarioAtributoAdicional : IUsuarioAtributoAdicional
    {
        public virtual int Id { get; set; }
        public virtual Usuario Usuario { get; set; }
        public virtual string NomeCampo { get; set; }
        public virtual string Valor { get; set; }

        IUsuario IUsuarioAtributoAdicional.Usuario => Usuario;
    }
}
