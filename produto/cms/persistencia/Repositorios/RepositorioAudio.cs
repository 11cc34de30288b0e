/*
 * Stores a unit of work and the content repository, both received in the constructor; no member
 * reads them, and neither is checked for null.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioAudio
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioConteudo _repositorioConteudo;

        public RepositorioAudio(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioConteudo repositorioConteudo)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioConteudo = repositorioConteudo;
        }
    }
}
