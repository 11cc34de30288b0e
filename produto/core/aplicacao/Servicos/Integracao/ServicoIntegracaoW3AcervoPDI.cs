/*
 * Pairs a unit of work with RepositorioIntegracaoW3AcervoPDI, both injected and kept for the
 * instance's lifetime; the constructor only stores them, with no null check, so a null argument is
 * kept as is.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.core.persistencia.Repositorios.Integracao;

namespace br.ixvanor.produto.core.aplicacao.Servicos.Integracao
{
    public class ServicoIntegracaoW3AcervoPDI
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioIntegracaoW3AcervoPDI _repositorioIntegracaoW3AcervoPDI;

        public ServicoIntegracaoW3AcervoPDI(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioIntegracaoW3AcervoPDI repositorioIntegracaoW3AcervoPDI)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioIntegracaoW3AcervoPDI = repositorioIntegracaoW3AcervoPDI;
        }
    }
}
