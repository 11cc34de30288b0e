using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioTrilhaDetalhe
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioTrilhaDetalhe(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
