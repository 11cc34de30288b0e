using System;

namespace br.ixvanor.produto.lms.dominio.ObjetosValor.RelCursoPresencial
{
    /// <summary>
    /// A date range whose open ends are null.
    /// </summary>
    public class IntervaloDeDatas
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
    }
}
