/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and keeps it in a read-only
 * field for its lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioQuestaoEscala
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioQuestaoEscala(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
