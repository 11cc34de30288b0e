using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioAluno
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAluno(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
