/*
 * Keeps the RepositorioMoedaOficial it is constructed with in a readonly field and declares
 * nothing else.
 */
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoMoedaOficial
    {
        private readonly RepositorioMoedaOficial _repositorioMoedaOficial;

        public ServicoMoedaOficial(RepositorioMoedaOficial repositorioMoedaOficial)
        {
            _repositorioMoedaOficial = repositorioMoedaOficial;
        }
    }
}
