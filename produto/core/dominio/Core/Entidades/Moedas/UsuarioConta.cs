/*
 * Coin account of one user, linked by the user's id and stamped with its creation date.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Moedas
{
    /// <summary>
    /// A user's coin account.
    /// </summary>
    public class UsuarioConta
    {
        public virtual int Id { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual DateTime DataCriacao { get; set; }
    }
}
