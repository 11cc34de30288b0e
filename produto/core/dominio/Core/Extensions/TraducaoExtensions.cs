using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Core.Entidades.Interfaces;
using br.ixvanor.produto.core.dominio.Core.Servicos;
using CommonServiceLocator;

namespace br.ixvanor.produto.core.dominio.Core.Extensions
{
    public static class TraducaoExtensions
    {
        /// <summary>
        /// The translation in the language the language service gives as current.
        /// </summary>
        public static T ObterTraducaoNoIdiomaCorrente<T>(this IEnumerable<T> traducoes, IServicoIdioma servicoIdioma) where T : ITraducao
        {
            var idiomaCorrente = servicoIdioma.ObterIdiomaCorrente();
            return traducoes.FirstOrDefault(traducao => traducao.Idioma.Id == idiomaCorrente.Id);
        }

        /// <summary>
        /// The translation in the given language; when there is none, the one in the platform's default
        /// language (null when that is missing too).
        /// </summary>
        public static T ObterTraducaoNoIdiomaPorIdioma<T>(this IEnumerable<T> traducoes, IIdioma idioma) where T : ITraducao
        {
            var lista = traducoes.ToList();
            var noIdioma = lista.FirstOrDefault(traducao => traducao.Idioma.Id == idioma.Id);
            if (noIdioma != null)
                return noIdioma;
            var idiomaPadrao = ServiceLocator.Current.GetInstance<IServicoIdioma>().ObterIdiomaPadrao();
            return lista.FirstOrDefault(traducao => traducao.Idioma.Id == idiomaPadrao.Id);
        }

        /// <summary>
        /// The translation in the given language, or the first translation when there is none in it.
        /// </summary>
        public static T ObterTraducaoNoIdioma<T>(this IEnumerable<T> traducoes, IIdioma idioma) where T : ITraducao
        {
            var lista = traducoes.ToList();
            return lista.FirstOrDefault(traducao => traducao.Idioma.Id == idioma.Id) ?? lista.FirstOrDefault();
        }
    }
}
