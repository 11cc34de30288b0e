/*
 * Gives the current language, the default language, one language by id, or all of them, for domain
 * code to use.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Servicos
{
    public interface IServicoIdioma
    {
        IIdioma ObterIdiomaCorrente();
        IIdioma ObterIdiomaPadrao();
        IIdioma ObterPorId(int id);
        IEnumerable<IIdioma> ObterTodos();
    }
}
