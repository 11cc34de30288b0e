/*
 * Keeps the constructor's unit of work in a read-only field and declares nothing else, so it holds
 * no other state.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioInstituicao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioInstituicao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
