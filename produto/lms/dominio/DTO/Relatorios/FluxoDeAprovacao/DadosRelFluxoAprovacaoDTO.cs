/*
 * Groups the parts of one approval-flow report row: nested course, supplier, lesson, class, user
 * and flow objects, the schedule, the request status and the approver lists.
 */
using System;
using System.Collections.Generic;

namespace br.ixvanor.produto.lms.dominio.DTO.Relatorios.FluxoDeAprovacao
{
    /// <summary>
    /// One enrolment request of the approval flow (or cancellation flow) report, with its course,
    /// class, learner and approvers.
    /// </summary>
    public class DadosRelFluxoAprovacaoDTO
    {
        /// <summary>
        /// Nested objects start null and must be assigned before their members are read.
        /// </summary>
        public CursoFluxoAprovacaoDTO Curso { get; set; }
        public FornecedorFluxoAprovacaoDTO Fornecedor { get; set; }
        public AulaFluxoAprovacaoDTO Aula { get; set; }
        public TurmaFluxoAprovacaoDTO Turma { get; set; }
        public UsuarioFluxoAprovacaoDTO Usuario { get; set; }
        public FluxoDeAprovacaoDTO FluxoDeAprovacao { get; set; }
        public string LocalDaTurma { get; set; }
        public string DataAgenda { get; set; }
        /// <summary>
        /// Non-nullable, so an unset start or end reads DateTime.MinValue; DataAgenda above is
        /// text.
        /// </summary>
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public string StatusSolicitacao { get; set; }
        public string JustificativaSolicitacao { get; set; }
        public string StatusAtualDaInscricao { get; set; }
        /// <summary>
        /// Both approver lists start empty, so they can be iterated without a null check.
        /// </summary>
        public IList<AprovadorFluxoAprovacaoDTO> Aprovadores { get; set; } = new List<AprovadorFluxoAprovacaoDTO>();
        public IList<AprovadorFluxoAprovacaoDTO> AprovadoresCancelamento { get; set; } = new List<AprovadorFluxoAprovacaoDTO>();
        public AprovadorFinalFluxoAprovacaoDTO AprovadorFinal { get; set; }
    }
}
