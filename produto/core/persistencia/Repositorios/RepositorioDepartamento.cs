/*
 * Declares IRepositorioDepartamento but only stores the injected unit of work; it has no other
 * members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioDepartamento : IRepositorioDepartamento
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioDepartamento(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
