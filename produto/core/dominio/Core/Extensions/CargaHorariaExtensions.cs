using System;
using System.Globalization;

namespace br.ixvanor.produto.core.dominio.Core.Extensions
{
    public static class CargaHorariaExtensions
    {
        /// <summary>
        /// A workload in decimal hours ("12.50" or "12,50") as "HH:MM" ("12:30"); a text that is
        /// no number is returned as it is, and an empty one gives "00:00".
        /// </summary>
        public static string ObterCargaHorariaNoFormatoHHmm(this string cargaHoraria)
        {
            if (string.IsNullOrWhiteSpace(cargaHoraria))
            {
                return "00:00";
            }

            decimal horas;
            if (!decimal.TryParse(cargaHoraria.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out horas))
            {
                return cargaHoraria;
            }

            return horas.ObterCargaHorariaNoFormatoHHmm();
        }

        /// <summary>
        /// A workload in decimal hours (12.5) as "HH:MM" ("12:30").
        /// </summary>
        public static string ObterCargaHorariaNoFormatoHHmm(this decimal horas)
        {
            var minutos = (int)Math.Round(horas * 60, MidpointRounding.AwayFromZero);
            return $"{minutos / 60:00}:{minutos % 60:00}";
        }
    }
}
