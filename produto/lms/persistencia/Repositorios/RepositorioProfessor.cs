/*
 * Keeps the unit of work it is built with, set once in the constructor and never replaced.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioProfessor
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioProfessor(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
