/*
 * Keeps the one RepositorioTrilhaSubTrilha passed to its constructor in a readonly field;
 * ServicoTrilhaIndividual takes an instance of this service.
 */
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoTrilhaSubTrilha
    {
        private readonly RepositorioTrilhaSubTrilha _repositorioTrilhaSubTrilha;

        public ServicoTrilhaSubTrilha(RepositorioTrilhaSubTrilha repositorioTrilhaSubTrilha)
        {
            _repositorioTrilhaSubTrilha = repositorioTrilhaSubTrilha;
        }
    }
}
