/*
 * Carries the final approver's identity, decision and justification as text. The decision date is
 * a non-nullable DateTime that reads DateTime.MinValue when never set.
 */
using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class AprovadorFinalFluxoAprovacaoDTO
    {
        public string DocumentoAprovadorFinal { get; set; }
        public string NomeAprovadorFinal { get; set; }
        public string EmailAprovadorFinal { get; set; }
        public string SituacaoAprovadorFinal { get; set; }
        public string StatusAprovadorFinal { get; set; }
        public string JustificativaAprovadorFinal { get; set; }
        public DateTime DataAprovadorFinal { get; set; }
    }
}
