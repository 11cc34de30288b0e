/*
 * Stores the unit of work it is constructed with in a read-only field; an instance holds nothing
 * else.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioPessoaExterna
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPessoaExterna(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
