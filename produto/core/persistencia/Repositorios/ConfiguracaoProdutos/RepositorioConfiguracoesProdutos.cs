using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;

namespace br.ixvanor.produto.core.persistencia.Repositorios.ConfiguracaoProdutos
{
    public class RepositorioConfiguracoesProdutos : IRepositorioConfiguracoesProdutos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConfiguracoesProdutos(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
