/*
 * Carries request timing and approval depth. The three dates are non-nullable DateTime, and
 * ListaDeEspera is text, not a flag.
 */
using System;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    public class FluxoDeAprovacaoDTO
    {
        public string ListaDeEspera { get; set; }
        public DateTime DataDeSolicitacao { get; set; }
        public DateTime DataDeAprovacaoOuCancelamento { get; set; }
        public DateTime UltimaAtualizacao { get; set; }
        public int NiveisDeAprovacao { get; set; }
    }
}
