using System;

namespace br.ixvanor.produto.core.infra.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Formats a date that may be missing; a missing date gives an empty text.
        /// </summary>
        public static string ToString(this DateTime? data, string formato)
        {
            return data.HasValue ? data.Value.ToString(formato) : string.Empty;
        }

        /// <summary>
        /// The short date of a date that may be missing; a missing date gives an empty text.
        /// </summary>
        public static string ToShortDateString(this DateTime? data)
        {
            return data.HasValue ? data.Value.ToShortDateString() : string.Empty;
        }
    }
}
