/*
 * Entity that holds the text of a report script under an id.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Entidades
{
    public class RelatorioScript : IRelatorioScript
    {
        public virtual int Id { get; set; }
        public virtual string Script { get; set; }
    }
}
