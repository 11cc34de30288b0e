using System.Collections.Generic;

namespace br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces
{
    /// <summary>
    /// A training plan (PAT) with its titles per language.
    /// </summary>
    public interface IPAT
    {
        int Id { get; }
        IEnumerable<IPATTraducao> Traducoes { get; }
    }
}
