/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and holds it in a read-only
 * field.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.survey.persistencia.Repositorios
{
    public class RepositorioPessoa
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPessoa(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
