using System;

namespace br.ixvanor.produto.cms.dominio.Entidades
{
    /// <summary>
    /// A user's participation in a version of a content.
    /// </summary>
    public class ConteudoAluno
    {
        public virtual int Id { get; set; }
        public virtual int IdConteudoVersao { get; set; }
        public virtual int IdUsuario { get; set; }
        public virtual string Situacao { get; set; }
        public virtual DateTime? Data { get; set; }
    }
}
