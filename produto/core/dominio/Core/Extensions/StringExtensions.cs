using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace br.ixvanor.produto.core.dominio.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text cut to at most the given number of characters.
        /// </summary>
        public static string Truncate(this string texto, int tamanhoMaximo)
        {
            return texto == null || texto.Length <= tamanhoMaximo ? texto : texto.Substring(0, tamanhoMaximo);
        }

        public static bool IsNotNullOrEmpty(this string texto)
        {
            return !string.IsNullOrEmpty(texto);
        }

        /// <summary>
        /// The words of the text joined in camel case: "Data de Inicio" gives "dataDeInicio".
        /// </summary>
        public static string ToCamelCase(this string texto)
        {
            var palavras = Regex.Split(texto.Trim(), @"[\s_\-]+").Where(palavra => palavra.Length > 0).ToList();
            return string.Concat(palavras.Select((palavra, indice) =>
                (indice == 0 ? char.ToLowerInvariant(palavra[0]) : char.ToUpperInvariant(palavra[0])) + palavra.Substring(1)));
        }

        /// <summary>
        /// The text as a resource name: accents removed, only letters, digits and '_' kept.
        /// </summary>
        public static string Resourcefy(this string texto)
        {
            var decomposto = texto.Normalize(NormalizationForm.FormD);
            return new string(decomposto.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark
                                                    && (char.IsLetterOrDigit(c) || c == '_')).ToArray());
        }

        /// <summary>
        /// The text without its HTML tags.
        /// </summary>
        public static string RemoverTagsHtml(this string texto)
        {
            return texto == null ? null : Regex.Replace(texto, "<.*?>", string.Empty);
        }

        public static bool IsNullOrEmpty(this string texto)
        {
            return string.IsNullOrEmpty(texto);
        }
    }
}
