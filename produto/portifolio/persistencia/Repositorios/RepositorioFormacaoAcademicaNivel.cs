/*
 * A repository that receives an IUnidadeDeTrabalho through its constructor and stores the
 * reference in a read-only field for its lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioFormacaoAcademicaNivel
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioFormacaoAcademicaNivel(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
