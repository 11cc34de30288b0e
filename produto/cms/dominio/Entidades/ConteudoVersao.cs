/*
 * Records one numbered version of a content: the owning content id, the version number and an
 * optional date.
 */
using System;

namespace br.ixvanor.produto.cms.dominio.Entidades
{
    public class ConteudoVersao
    {
        public virtual int Id { get; set; }
        public virtual int IdConteudo { get; set; }
        public virtual int Versao { get; set; }
        public virtual DateTime? DataVersao { get; set; }
    }
}
