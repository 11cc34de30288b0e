/*
 * Stored setting: an id with a name and a value, both held as text.
 */
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces.Config;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Config
{
    public class Configuracao : IConfiguracao
    {
        public virtual int Id { get; set; }
        public virtual string Nome { get; set; }
        public virtual string Valor { get; set; }
    }
}
