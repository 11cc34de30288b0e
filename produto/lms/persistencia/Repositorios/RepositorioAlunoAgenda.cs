using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioAlunoAgenda
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAlunoAgenda(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
