/*
 * Stores the injected unit of work in a readonly field; nothing else is declared.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTutor
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTutor(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
