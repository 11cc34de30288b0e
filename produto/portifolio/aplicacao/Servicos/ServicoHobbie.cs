/*
 * Keeps the injected RepositorioHobbie in a readonly field; ServicoCurriculo receives an instance
 * of this service.
 */
using br.ixvanor.produto.portifolio.persistencia.Repositorios;

namespace br.ixvanor.produto.portifolio.aplicacao.Servicos
{
    public class ServicoHobbie
    {
        private readonly RepositorioHobbie _repositorioHobbie;

        public ServicoHobbie(RepositorioHobbie repositorioHobbie)
        {
            _repositorioHobbie = repositorioHobbie;
        }
    }
}
