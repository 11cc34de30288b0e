/*
 * Holds the unit of work passed to its constructor in a readonly field; no query or write methods
 * are declared.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioPais
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPais(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
