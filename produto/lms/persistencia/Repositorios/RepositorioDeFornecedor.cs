/*
 * Receives an IUnidadeDeTrabalho, a RepositorioDeCursosDoFornecedor, a RepositorioDeCursoBase and
 * an IRepositorioCursoOnline, and keeps each in a read-only field; it declares no other members.
 */
using br.ixvanor.produto.core.dominio.Core.Repositorios;
using br.ixvanor.produto.lms.dominio.Repositorios;

namespace br.ixvanor.produto.lms.persistencia.Repositorios
{
    public class RepositorioDeFornecedor
    {
        private readonly IUnidadeDeTrabalho _unidadeDeTrabalho;
        private readonly RepositorioDeCursosDoFornecedor _repositorioDeCursosDoFornecedor;
        private readonly RepositorioDeCursoBase _repositorioDeCursoBase;
        private readonly IRepositorioCursoOnline _repositorioCursoOnline;

        /// <summary>
        /// No argument is checked for null; each is stored as given. The online course repository
        /// comes in through its interface, so any implementation of it can be supplied.
        /// </summary>
        public RepositorioDeFornecedor(
            IUnidadeDeTrabalho unidadeDeTrabalho,
            RepositorioDeCursosDoFornecedor repositorioDeCursosDoFornecedor,
            RepositorioDeCursoBase repositorioDeCursoBase,
            IRepositorioCursoOnline repositorioCursoOnline)
        {
            _unidadeDeTrabalho = unidadeDeTrabalho;
            _repositorioDeCursosDoFornecedor = repositorioDeCursosDoFornecedor;
            _repositorioDeCursoBase = repositorioDeCursoBase;
            _repositorioCursoOnline = repositorioCursoOnline;
        }
    }
}
