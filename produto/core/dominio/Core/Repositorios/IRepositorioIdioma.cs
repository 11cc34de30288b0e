/*
 * Reads languages: all of them, the current one, or one by its numeric id.
 */
using System.Collections.Generic;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;

namespace br.ixvanor.produto.core.dominio.Core.Repositorios
{
    public interface IRepositorioIdioma
    {
        IEnumerable<IIdioma> ObterTodos();
        IIdioma ObterIdiomaCorrente();
        IIdioma ObterPorId(int id);
    }
}
