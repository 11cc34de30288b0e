using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioPortifolioHistoricoProfissionalCargo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioPortifolioHistoricoProfissionalCargo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
