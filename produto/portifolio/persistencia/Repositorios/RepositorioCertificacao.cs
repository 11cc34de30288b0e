/*
 * Holds the injected unit of work in a readonly field; ServicoCurriculo takes an instance of this
 * repository.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioCertificacao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCertificacao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
