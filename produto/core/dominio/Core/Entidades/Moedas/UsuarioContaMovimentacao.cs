using System;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Moedas
{
    /// <summary>
    /// A movement of a coin account: a credit (Valor above zero) or a debit (below zero).
    /// </summary>
    public class UsuarioContaMovimentacao
    {
        public virtual int Id { get; set; }
        public virtual int IdUsuarioConta { get; set; }
        public virtual decimal Valor { get; set; }
        public virtual string Descricao { get; set; }
        public virtual DateTime Data { get; set; }
    }
}
