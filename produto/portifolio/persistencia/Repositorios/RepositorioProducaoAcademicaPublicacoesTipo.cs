/*
 * A repository that takes an IUnidadeDeTrabalho in its constructor and keeps that reference in a
 * read-only field for as long as it lives.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioProducaoAcademicaPublicacoesTipo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioProducaoAcademicaPublicacoesTipo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
