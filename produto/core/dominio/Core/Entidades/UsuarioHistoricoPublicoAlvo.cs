using System;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    /// <summary>
    /// A period in which a user belonged to a target audience; an open period has no end date.
    /// </summary>
    public class UsuarioHistoricoPublicoAlvo
    {
        public virtual int Id { get; set; }
        public virtual PublicoAlvo PublicoAlvo { get; set; }
        public virtual DateTime DataInicial { get; set; }
        public virtual DateTime? DataFinal { get; set; }
    }
}
