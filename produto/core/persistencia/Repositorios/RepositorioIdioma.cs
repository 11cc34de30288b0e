/*
 * Reads the language records through the unit of work's NHibernate session, ordered by Id, and
 * chooses the language that matches the current culture.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using NHibernate.Linq;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioIdioma : IRepositorioIdioma
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioIdioma(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }

        public IEnumerable<IIdioma> ObterTodos()
        {
            // ToList runs the query at once, so callers get an in-memory copy; the Id order
            // decides which language ObterIdiomaCorrente falls back to.
            return _unidadeDeTrabalho.Sessao.Query<Idioma>().OrderBy(i => i.Id).ToList();
        }

        /// <summary>
        /// The language of the current culture, or the first one when the culture has none.
        /// </summary>
        public IIdioma ObterIdiomaCorrente()
        {
            var todos = ObterTodos().ToList();
            // Sigla is compared with the full culture name, so a culture of en-US matches only a
            // Sigla of en-US and not en; an empty table yields null.
            return todos.FirstOrDefault(i => i.Sigla == CultureInfo.CurrentCulture.Name) ?? todos.FirstOrDefault();
        }

        public IIdioma ObterPorId(int id)
        {
            // Session.Get returns null when no language has this id.
            return _unidadeDeTrabalho.Sessao.Get<Idioma>(id);
        }
    }
}
