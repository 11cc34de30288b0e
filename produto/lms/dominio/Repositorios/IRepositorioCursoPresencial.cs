using System.Collections.Generic;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    /// <summary>
    /// The in-person courses.
    /// </summary>
    public interface IRepositorioCursoPresencial
    {
        /// <summary>
        /// Every class starting in the year (every class when ano is 0), once per enrolment.
        /// </summary>
        IList<ParticipacaoTurmaPresencialDTO> ObterParticipacoes(int ano);
    }
}
