using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces;

namespace br.ixvanor.produto.lms.dominio.Entidades
{
    /// <summary>
    /// A training plan (PAT) with its titles per language.
    /// </summary>
    public class PAT : IPAT
    {
        public virtual int Id { get; set; }
        public virtual IList<PATTraducao> Traducoes { get; set; } = new List<PATTraducao>();

        IEnumerable<IPATTraducao> IPAT.Traducoes => Traducoes;
    }
}
