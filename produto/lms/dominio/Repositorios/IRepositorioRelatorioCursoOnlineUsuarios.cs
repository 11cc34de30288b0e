/*
 * Returns the online course users report as an IQueryable, so callers can add filters and
 * projections before the query runs.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoOnline;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioRelatorioCursoOnlineUsuarios
    {
        IQueryable<IRelatorioCursoOnlineUsuarios> ObterTodosLazy();
    }
}
