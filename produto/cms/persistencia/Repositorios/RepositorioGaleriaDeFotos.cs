/*
 * Stores a unit of work and the content repository received in the constructor; no member reads
 * either, and neither is checked for null.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioGaleriaDeFotos
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConteudo _repositorioConteudo;

        public RepositorioGaleriaDeFotos(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioConteudo repositorioConteudo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConteudo = repositorioConteudo;
        }
    }
}
