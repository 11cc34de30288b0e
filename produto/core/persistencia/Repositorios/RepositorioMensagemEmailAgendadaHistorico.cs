/*
 * Keeps the unit of work received by its constructor in a readonly field; the class has no query
 * or write methods.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.core.persistencia.Repositorios
{
    public class RepositorioMensagemEmailAgendadaHistorico
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioMensagemEmailAgendadaHistorico(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
