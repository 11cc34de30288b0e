using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.Entidades;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioCursoOnline
    {
        IQueryable<CursoOnline> ObterTodosLazy();

        /// <summary>
        /// Every course with each learner's record enrolled in the year (every record when ano is
        /// 0); a course with no record comes once, with no user.
        /// </summary>
        IList<ParticipacaoCursoOnlineDTO> ObterParticipacoes(int ano);
    }
}
