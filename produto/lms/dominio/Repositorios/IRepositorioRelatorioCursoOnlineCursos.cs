using System.Collections.Generic;
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.CursoOnline;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios;
using br.ixvanor.produto.lms.dominio.DTO.Relatorios.RelCursoOnline.Sintetico;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    /// <summary>
    /// The online course report data. tipoPeriodo tells which date the period filters: 0
    /// enrolment, 1 completion, 2 start.
    /// </summary>
    public interface IRepositorioRelatorioCursoOnlineCursos
    {
        IQueryable<IRelatorioCursoOnlineCursos> ObterTodosLazy();

        /// <summary>
        /// The names of the department levels, from the top one down.
        /// </summary>
        List<string> RetornaDepartamentoNiveis();

        IEnumerable<RelatorioCursoOnlineTreinamentoDTO> ObterDadosTreinamento(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo);
        IEnumerable<RelatorioCursoOnlineTurmaDTO> ObterDadosTurma(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo);
        IEnumerable<RelatorioCursoOnlineUsuarioDTO> ObterDados(FiltrosRelatorioCursosDTO filtros, int tipoPeriodo);
    }
}
