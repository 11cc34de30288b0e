using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces
{
    /// <summary>
    /// The body responsible for a user, by code, with its description per language.
    /// </summary>
    public interface IOrgaoResponsavel
    {
        int Id { get; }
        int? Codigo { get; }
        IEnumerable<IOrgaoResponsavelTraducao> Traducoes { get; }
    }
}
