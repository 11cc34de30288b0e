using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.cms.persistencia.Repositorios
{
    public class RepositorioConteudoAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioConteudoAluno(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
