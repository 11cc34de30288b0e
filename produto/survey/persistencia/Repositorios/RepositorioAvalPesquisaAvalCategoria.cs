/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and keeps the reference in a
 * read-only field for its lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioAvalPesquisaAvalCategoria
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAvalPesquisaAvalCategoria(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
