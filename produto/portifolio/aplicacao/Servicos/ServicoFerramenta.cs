/*
 * Keeps the injected RepositorioFerramenta in a readonly field; ServicoCurriculo receives an
 * instance of this service.
 */
using br.ixvanor.produto.portifolio.persistencia.Repositorios;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoFerramenta
    {
        private readonly RepositorioFerramenta _repositorioFerramenta;

        public ServicoFerramenta(RepositorioFerramenta repositorioFerramenta)
        {
            _repositorioFerramenta = repositorioFerramenta;
        }
    }
}
