/*
 * Holds the injected unit of work; it declares no methods besides its constructor.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios.Personalizacoes
{
    public class RepositorioPersonalizacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPersonalizacao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
