/*
 * Wraps RepositorioIntegracaoHistorico, injected through the constructor; ServicoEmpresa in turn
 * takes this service as one of its dependencies.
 */
using br.ixvanor.produto.core.persistencia.Repositorios.Integracao;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Integracao
{
    public class ServicoIntegracaoHistorico
    {
        private readonly RepositorioIntegracaoHistorico _repositorioIntegracaoHistorico;

        public ServicoIntegracaoHistorico(RepositorioIntegracaoHistorico repositorioIntegracaoHistorico)
        {
            _repositorioIntegracaoHistorico = repositorioIntegracaoHistorico;
        }
    }
}
