using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConteudo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly IRepositorioUsuario _repositorioUsuario;

        public RepositorioConteudo(IUnidadeDeTrabalho unidadeDeTrabalho, IRepositorioUsuario repositorioUsuario)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioUsuario = repositorioUsuario;
        }
    }
}
