/*
 * Keeps the unit of work passed to its constructor in a readonly field; the class declares no
 * query or write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioPosicao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPosicao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
