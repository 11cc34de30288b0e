/*
 * Current coin balance of one user, held as a decimal, with a nullable time of last change.
 */
using System;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Moedas
{
    /// <summary>
    /// A user's current coin balance.
    /// </summary>
    public class UsuarioSaldo
    {
        public virtual int Id { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual decimal Saldo { get; set; }
        public virtual DateTime? DataAtualizacao { get; set; }
    }
}
