/*
 * Holds the unit of work passed to its constructor in a readonly field and declares no query or
 * write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioHistoricoSenha
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioHistoricoSenha(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
