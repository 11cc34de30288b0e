/*
 * Stores the unit of work handed to its constructor in a readonly field; the class has no query or
 * write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioMensagemEmailAgendada
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMensagemEmailAgendada(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
