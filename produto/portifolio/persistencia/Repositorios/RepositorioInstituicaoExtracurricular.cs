/*
 * A repository that receives an IUnidadeDeTrabalho through its constructor and keeps that
 * reference in a read-only field for its lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioInstituicaoExtracurricular
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioInstituicaoExtracurricular(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
