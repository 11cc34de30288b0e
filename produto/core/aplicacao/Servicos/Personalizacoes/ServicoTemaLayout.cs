/*
 * Wraps RepositorioTemaLayout; ServicoComunicadoPortal depends on this service, while
 * ServicoEmpresa takes the same repository directly.
 */
using br.ixvanor.produto.core.persistencia.Repositorios.Personalizacoes;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Personalizacoes
{
    public class ServicoTemaLayout
    {
        private readonly RepositorioTemaLayout _repositorioTemaLayout;

        public ServicoTemaLayout(RepositorioTemaLayout repositorioTemaLayout)
        {
            _repositorioTemaLayout = repositorioTemaLayout;
        }
    }
}
