using System.Globalization;

namespace br.ixvanor.produto.lms.dominio.Utilitarios
{
    public static class UtilitarioGeral
    {
        /// <summary>
        /// A workload in decimal hours written with ',' or '.' ("7,50" or "7.50") as a number
        /// (7.5); an empty or non-numeric text gives 0.
        /// </summary>
        public static decimal ObtenhaCargaHorariaDecimal(string cargaHoraria)
        {
            decimal horas;
            return decimal.TryParse((cargaHoraria ?? string.Empty).Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture, out horas)
                ? horas
                : 0;
        }
    }
}
