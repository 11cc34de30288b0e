using br.ixvanor.produto.core.dominio.Core.Repositorios.ConfiguracaoProdutos;
using br.ixvanor.produto.core.dominio.Core.Servicos;

namespace br.ixvanor.produto.core.aplicacao.Servicos
{
    public class ServicoDadosSensiveis : IServicoDadosSensiveis
    {
        private readonly IRepositorioConfiguracoesProdutos _repositorioConfiguracoesProdutos;

        public ServicoDadosSensiveis(IRepositorioConfiguracoesProdutos repositorioConfiguracoesProdutos)
        {
            _repositorioConfiguracoesProdutos = repositorioConfiguracoesProdutos;
        }
    }
}
