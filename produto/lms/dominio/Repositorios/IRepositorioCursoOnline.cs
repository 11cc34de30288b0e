using System.Linq;
using br.ixvanor.produto.lms.dominio.Entidades;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioCursoOnline
    {
        IQueryable<CursoOnline> ObterTodosLazy();
    }
}
