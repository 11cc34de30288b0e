/*
 * Keeps the injected unit of work for session access; it declares no queries of its own.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioCadastroComplementarGanho
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCadastroComplementarGanho(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
