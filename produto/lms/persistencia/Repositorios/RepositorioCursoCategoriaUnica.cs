/*
 * Keeps the IUnidadeDeTrabalho passed to its constructor in a read-only field; it declares no
 * other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoCategoriaUnica
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCursoCategoriaUnica(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
