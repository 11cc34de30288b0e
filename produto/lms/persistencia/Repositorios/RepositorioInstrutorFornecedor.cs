/*
 * Takes a unit of work and three other repositories through its constructor and keeps each one in
 * a read-only field. It declares no methods of its own. The three repositories are typed as
 * concrete classes, not interfaces, so whatever constructs this class must pass those exact
 * classes or subclasses of them.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioInstrutorFornecedor
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioDeFornecedor _repositorioDeFornecedor;
        private readonly RepositorioDeInstrutor _repositorioDeInstrutor;
        private readonly RepositorioCursoDoInstrutor _repositorioCursoDoInstrutor;

        public RepositorioInstrutorFornecedor(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioDeFornecedor repositorioDeFornecedor,
            RepositorioDeInstrutor repositorioDeInstrutor,
            RepositorioCursoDoInstrutor repositorioCursoDoInstrutor)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioDeFornecedor = repositorioDeFornecedor;
            _repositorioDeInstrutor = repositorioDeInstrutor;
            _repositorioCursoDoInstrutor = repositorioCursoDoInstrutor;
        }
    }
}
