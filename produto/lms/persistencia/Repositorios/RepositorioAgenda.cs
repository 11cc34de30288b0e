using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioAgenda
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioAgenda(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
