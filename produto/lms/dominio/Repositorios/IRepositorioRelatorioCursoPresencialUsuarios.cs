/*
 * Returns the in-person users report as an IQueryable, so callers can add filters and projections
 * before the query runs.
 */
using System.Linq;
using br.ixvanor.produto.core.dominio.Produtos.LMS.Entidades.Interfaces.Relatorios.CursoPresencial;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioRelatorioCursoPresencialUsuarios
    {
        IQueryable<IRelatorioCursoPresencialUsuarios> ObterTodosLazy();
    }
}
