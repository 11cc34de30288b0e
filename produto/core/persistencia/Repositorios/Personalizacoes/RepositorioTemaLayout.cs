/*
 * Keeps the injected unit of work for session access; it declares no queries.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Personalizacoes
{
    public class RepositorioTemaLayout
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTemaLayout(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
