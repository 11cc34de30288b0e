using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioCursoPresencial : IRepositorioCursoPresencial
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioCurso _repositorioCurso;

        public RepositorioCursoPresencial(IUnidadeDeTrabalho unidadeDeTrabalho, RepositorioCurso repositorioCurso)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioCurso = repositorioCurso;
        }
    }
}
