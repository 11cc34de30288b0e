using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios
{
    /// <summary>
    /// The filters of the simplified online course report; Periodo "Conclusao" filters by the
    /// completion date, anything else by the enrolment date.
    /// </summary>
    public class FiltrosRelatorioCursoOnlineSimplificadoDTO
    {
        public DateTime? DataFim { get; set; }
        public string Periodo { get; set; }
    }
}
