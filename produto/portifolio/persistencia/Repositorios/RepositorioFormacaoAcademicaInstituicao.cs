/*
 * A repository that is given an IUnidadeDeTrabalho at construction and keeps that reference in a
 * read-only field for its lifetime.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioFormacaoAcademicaInstituicao
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioFormacaoAcademicaInstituicao(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
