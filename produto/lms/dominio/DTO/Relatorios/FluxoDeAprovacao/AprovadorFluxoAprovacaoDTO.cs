using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    /// <summary>
    /// The approver of one level of an approval or cancellation flow.
    /// </summary>
    public class AprovadorFluxoAprovacaoDTO
    {
        public string DocumentoNivel { get; set; }
        public string NomeNivel { get; set; }
        public string EmailNivel { get; set; }
        public string SituacaoNivel { get; set; }
        public string StatusNivel { get; set; }
        public string JustificativaNivel { get; set; }
        public DateTime DataNivel { get; set; }
    }
}
