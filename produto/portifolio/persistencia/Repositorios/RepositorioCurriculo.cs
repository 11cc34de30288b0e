using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioCurriculo
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCurriculo(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
