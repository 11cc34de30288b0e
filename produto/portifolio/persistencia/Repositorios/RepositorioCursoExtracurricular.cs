using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.portifolio.persistencia.Repositorios
{
    public class RepositorioCursoExtracurricular
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;

        public RepositorioCursoExtracurricular(IUnidadeDeTrabalho unidadeDeTrabalho)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
        }
    }
}
