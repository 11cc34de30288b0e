/*
 * Keeps the IUnidadeDeTrabalho and IRepositorioIdioma it is constructed with in read-only fields;
 * it declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioDeCursoBase
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioIdioma _repositorioIdioma;

        public RepositorioDeCursoBase(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioIdioma repositorioIdioma)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioIdioma = repositorioIdioma;
        }
    }
}
