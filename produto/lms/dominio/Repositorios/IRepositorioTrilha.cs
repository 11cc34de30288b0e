/*
 * Repository contract that loads one Trilha entity by its id.
 */
using br.ixvanor.produto.lms.dominio.Entidades;

namespace br.ixvanor.produto.lms.dominio.Repositorios
{
    public interface IRepositorioTrilha
    {
        Trilha ObterPorId(int id);
    }
}
