/*
 * A repository that receives an IUnidadeDeTrabalho in its constructor and keeps it in a read-only
 * field.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioQuestao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioQuestao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
