/*
 * Keeps five collaborators in readonly fields set by the constructor: its own
 * RepositorioDeCursoBase, the language service, and the course, supplier-course and
 * instructor-course repositories. ServicoDeFornecedor and ServicoCursoPresencial both receive one.
 * ServicoDeFornecedor also holds RepositorioDeCursosDoFornecedor, so that data is reachable from
 * either service.
 */
using br.ixvanor.produto.core.dominio.Core.Servicos;
using br.ixvanor.produto.lms.persistencia.Repositorios;

namespace br.ixvanor.produto.lms.aplicacao.Servicos
{
    public class ServicoDeCursoBase
    {
        private readonly RepositorioDeCursoBase _repositorioDeCursoBase;
        private readonly IServicoIdioma _servicoIdioma;
        private readonly RepositorioCurso _repositorioCurso;
        private readonly RepositorioDeCursosDoFornecedor _repositorioDeCursosDoFornecedor;
        private readonly RepositorioCursoDoInstrutor _repositorioCursoDoInstrutor;

        public ServicoDeCursoBase(
            RepositorioDeCursoBase repositorioDeCursoBase,
            IServicoIdioma servicoIdioma,
            RepositorioCurso repositorioCurso,
            RepositorioDeCursosDoFornecedor repositorioDeCursosDoFornecedor,
            RepositorioCursoDoInstrutor repositorioCursoDoInstrutor)
        {
            _repositorioDeCursoBase = repositorioDeCursoBase;
            _servicoIdioma = servicoIdioma;
            _repositorioCurso = repositorioCurso;
            _repositorioDeCursosDoFornecedor = repositorioDeCursosDoFornecedor;
            _repositorioCursoDoInstrutor = repositorioCursoDoInstrutor;
        }
    }
}
